/*
 * Handles the in-stage buttons. ShowPanel and HidePanel pass a panel's GUIComponent name to
 * GUIManager, and ShowSolution does the same for the solution board. Reload finds the loading
 * object, removes the leftover "CheckSelectOption" object, saves the scene name under
 * "ReloadSence" and reloads. BackMenu loads build index 0. OpenButtonPanel picks the animation
 * state from the pressed arrow's horizontal scale.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System.Linq;
using CustomUtils;
namespace NoVR.GUI
{
	public class NavigationGUIControl : MonoBehaviour
	{
        private GameObject loading;
        void Start()
        {
        }

        public void ShowPanel(GameObject _panel)
        {
            // The panel must carry a GUIComponent, whose nameGUI is the key GUIManager uses.
            GUIComponent gui = _panel.GetComponent<GUIComponent>();
			GUIManager.ShowGUI(gui.nameGUI);
        }
        public void HidePanel(GameObject _panel)
        {
            GUIComponent gui = _panel.GetComponent<GUIComponent>();
            GUIManager.HideGUI(gui.nameGUI);
        }
        /// <summary>
        /// Reload current scene (trial)
        /// </summary>
        public void ReloadAction()
        {
            // The scene is searched with inactive objects too, so the hidden loading object is found.
            loading = GameObjectUtils.FindObjectsOfTypeAll<Transform>().Where(t => t.name == "loading").Select(t => t.gameObject).FirstOrDefault();
            if (loading)
            {
                // If no object is named "loading", the reload still goes ahead, only without the
                // indicator.
                loading.SetActive(true);
            }
            else
            {
                Debug.Log("Don't have loading object at scene");
            }
            ResetBoxOptionStage2();
            // The scene name is stored before loading so that it can be read after the reload.
            PlayerPrefs.SetString("ReloadSence", SceneManager.GetActiveScene().name);
            SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
        }
        /// <summary>
        /// Back to menu scene
        /// </summary>
        public void BackMenu()
        {
            StartCoroutine(LoadSceneMenu());
        }
        public void ShowSolution(bool isShow)
        {
            if (isShow)
            {
                GUIManager.ShowGUI(GUIName.SolutionBoard);
            }
            else
            {
                GUIManager.HideGUI(GUIName.SolutionBoard);
            }
        }
        public void OpenButtonPanel(GameObject _buttonPanel)
        {
            GameObject _arrow = EventSystem.current.currentSelectedGameObject;
            Animator _arrowAnim = _arrow.GetComponent<Animator>();
            Animator _buttonAnim = _buttonPanel.GetComponent<Animator>();
            // The arrow's x-scale sign serves as its open/closed state: 1 hides both animators and
            // -1 shows them. Any other scale, such as one caught mid-flip, leaves both unchanged.
            if (_arrow.transform.localScale.x == 1)
            {
                _arrowAnim.SetBool("IsShow", false);
                _buttonAnim.SetBool("IsShow", false);
            }
            else if (_arrow.transform.localScale.x == -1)
            {
                _arrowAnim.SetBool("IsShow", true);
                _buttonAnim.SetBool("IsShow", true);
            }
        }
        IEnumerator LoadSceneMenu()
        {
            // Build index 0 is the menu scene here, and the coroutine resumes when it has loaded.
            AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(0);
            yield return asyncLoad;
        }
        /// <summary>
        /// Reset box option at stage 2 (Tempolary)
        /// </summary>
        private void ResetBoxOptionStage2()
        {
            GameObject helper = GameObject.Find("CheckSelectOption");
            if (helper != null)
            {
                helper.SetActive(false);
                Destroy(helper);
            }
        }
    }
}
