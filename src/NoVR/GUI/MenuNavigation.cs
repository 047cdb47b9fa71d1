/*
 * Drives the menu's animated panels with an "isActive" bool. At Start the panel's own Animator is
 * switched on. ShowContent turns on the target panel's animator and turns off the one above the
 * pressed button. QuitApplication exits the app.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace NoVR.GUI
{
    public class MenuNavigation : MonoBehaviour
    {
        private void Start()
        {
            ShowSettingPanel();
        }
        /// <summary>
        /// Show sub menu panel: Guide, Setting
        /// </summary>
        /// <param name="_content"></param>
        public void ShowContent(GameObject _content)
        {
            if (!_content.activeInHierarchy)
            {
                // The object is activated first so its Animator can run the transition.
                _content.SetActive(true);
            }
            Animator _contentAnimator = _content.GetComponent<Animator>();
            if (_contentAnimator)
            {
                _contentAnimator.SetBool("isActive", true);
            }
            // This reads the button that raised the event. GetComponentInParent checks the button
            // itself and then its ancestors, so it finds the panel that holds the button.
            Animator _currentAnimator = EventSystem.current.currentSelectedGameObject.transform.GetComponentInParent<Animator>();
            if (_currentAnimator)
            {
                _currentAnimator.SetBool("isActive", false);
            }
        }
        public void ShowSettingPanel()
        {
            Animator settingAnimator = GetComponent<Animator>();
            if (settingAnimator)
            {
                settingAnimator.SetBool("isActive", true);
            }
        }
        public void QuitApplication()
        {
            Application.Quit();
        }
    }
}
