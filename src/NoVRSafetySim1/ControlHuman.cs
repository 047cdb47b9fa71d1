/*
 * Switches the scene from the excavator to the on-foot player and waits for the user to open and
 * then close the solution board. OnStart hides the excavator camera and controller, places the
 * player at humanPlayerTarget and turns on the wire's outline. CheckSuccess offers the solution
 * button only after the fade-out check passes and while WireView is in the main camera's view.
 * OnComplete hides the button and the outline again.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// A state where user need to watch solution before control
/// </summary>
namespace NoVRSafetySim1
{    
    public class ControlHuman : NextStepCondition
    {
        private GameObject yumboCamera;
        private GameObject yumboController;
        private GameObject humanPlayer;
        private Image FadeImage;
        private GameObject solutionButton;
        private GameObject goinYumboButton;
        private GameObject Wire;
        private GameObject WireView;
        private Transform humanPlayerTarget;
        private Camera cam;
        private cakeslice.Outline highlightScript;
        private bool IsShowingSolution = false;
        public ControlHuman(GameObject _humanPlayer, Transform _humanPlayerTarget, GameObject _yumboCamera, GameObject _yumboController, Image _FadeImage, GameObject _solutionButton, GameObject _Wire, GameObject _WireView)
        {
            humanPlayer = _humanPlayer;
            humanPlayerTarget = _humanPlayerTarget;
            yumboCamera = _yumboCamera;
            yumboController = _yumboController;
            FadeImage = _FadeImage;
            solutionButton = _solutionButton;
            Wire = _Wire;
            WireView = _WireView;
        }
        public override void OnStart()
        {
            highlightScript = Wire.GetComponent<cakeslice.Outline>();
            highlightScript.enabled = true;
            yumboCamera.SetActive(false);
            yumboController.SetActive(false);
            humanPlayer.SetActive(true);
            GUIManager.HideGUI(GUIName.SolutionBoard);
            cam = Camera.main;
            // Copying position and rotation from humanPlayerTarget after the player is activated
            // puts the player on the same spot each time the step starts.
            humanPlayer.transform.position = humanPlayerTarget.position;
            humanPlayer.transform.rotation = humanPlayerTarget.rotation;
            IsShowingSolution = false;
        }
        public override bool CheckSuccess()
        {
            if (WasFadedOut(FadeImage, 2f))
            {
                if (CustomUtils.CameraUtils.IsInView(cam, WireView))
                    solutionButton.SetActive(true);
                else
                    solutionButton.SetActive(false);
            }
            // The solution text is set again on every call while the board is open.
            // IsShowingSolution latches true the first time the board is seen open.
            if(GUIManager.IsGUIActive(GUIName.SolutionBoard))
            {
                IsShowingSolution = true;
                TextManager.SetText(DynamicTextName.SolutionContent, "novr.safetysim1.solution");
            }
            // Success needs two calls in order: one that sees the board open, then a later one
            // that sees it closed. For example, if the board is open on one call and closed on the
            // next, that next call returns true.
            if (IsShowingSolution)
                if (!GUIManager.IsGUIActive(GUIName.SolutionBoard))
                    return true;
            return false;
        }
        public override void OnComplete()
        {
            solutionButton.SetActive(false);
            highlightScript.enabled = false;
        }
    }
}
