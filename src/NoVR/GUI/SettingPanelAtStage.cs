/*
 * Keeps the excavator stopped while the in-stage settings overlay is open and hides the overlay
 * once its fade-out ends. Start and OnEnable clear canWorking. BackContinueStage sets canWorking
 * again and clears "isActive" on the button's parent and grandparent animators. Update then waits
 * for that animation to finish before deactivating this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
namespace NoVR.GUI
{
    public class SettingPanelAtStage : MonoBehaviour
    {
        //========<Private Variable>=========
        private Excavator yumboScript;
        private Animator fadedPanelAnim;
        private RotateCameraByTouchYOnly rotateCameraScript;
        //========< Monofunc >==========
        // Use this for initialization
        void Start()
        {
            GameObject yumbo = GameObject.Find("Yumbo");
            if (yumbo)
            {
                yumboScript = yumbo.GetComponent<Excavator>();
                // The machine is held as soon as the overlay first starts.
                yumboScript.canWorking = false;
            }
            if (!yumboScript)
            {
                Debug.LogError("Don't have Yumbo in this scene");
            }
            fadedPanelAnim = gameObject.GetComponent<Animator>();
            rotateCameraScript = Camera.main.GetComponent<RotateCameraByTouchYOnly>();
        }
        private void OnEnable()
        {
            // Start runs only once, so an overlay shown again blocks the machine here.
            if (yumboScript)
            {
                yumboScript.canWorking = false;
            }
        }
        // Update is called once per frame
        void Update()
        {
            if (fadedPanelAnim)
            {
                // The object is hidden only after "isActive" is false, the current state has run
                // at least one full cycle, and that state is "FadedIn".
                if (!fadedPanelAnim.GetBool("isActive") && !AnimatorIsPlaying(fadedPanelAnim))
                {
                    if (fadedPanelAnim.GetCurrentAnimatorStateInfo(0).IsName("FadedIn"))
                    {
                        gameObject.SetActive(false);
                    }
                }
            }
        }
        /// <summary>
        /// Check animation is playing
        /// </summary>
        /// <param name="animator"></param>
        /// <returns></returns>
        private bool AnimatorIsPlaying(Animator animator)
        {
            // normalizedTime is below 1 until the state has played once through. For example, 0.4
            // counts as playing and 1.0 does not.
            return 1 > animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        }
        //=========< Self Func >=========
        /// <summary>
        /// Back to continue stage (FadedIn).
        /// </summary>
        public void BackContinueStage()
        {
            // This needs a Yumbo found in Start; otherwise yumboScript is null here.
            yumboScript.canWorking = true;
            // The pressed button's parent holds the settings Animator.
            Animator settingAnim = EventSystem.current.currentSelectedGameObject.transform.parent.GetComponent<Animator>();
            if (settingAnim)
            {
                settingAnim.SetBool("isActive", false);
            }
            // The grandparent's Animator replaces the one cached in Start, and Update then watches
            // this one.
            fadedPanelAnim = EventSystem.current.currentSelectedGameObject.transform.parent.parent.GetComponent<Animator>();
            if (fadedPanelAnim)
            {
                fadedPanelAnim.SetBool("isActive", false);
            }
        }
    }
}
