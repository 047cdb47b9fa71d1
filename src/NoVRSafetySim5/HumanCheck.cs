/*
 * A step that switches from the excavator's camera and controller to a human player. The player is
 * placed at a target's position and rotation, and the truck is set to y 25.5. After WasFadedOut
 * reports true, a solution button shows while viewFocus is in the camera's view. Opening the
 * solution board sets its text and latches IsShowingSolution. From then on the button stays
 * hidden, and the step completes once the board is closed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NoVRSafetySim5
{
    public class HumanCheck : NextStepCondition
    {
        GameObject truck;

        GameObject yumboCamera;
        GameObject yumboController;

        GameObject humanPlayer;
        GameObject viewFocus;
        GameObject solutionButton;
        Image FadeImage;
        Transform humanPlayerTarget;

        Camera cam;

        bool IsShowingSolution;


        public HumanCheck(GameObject _truck, GameObject _humanPlayer, Transform _humanPlayerTarget, GameObject _yumboCamera, GameObject _viewFocus, GameObject _solutionButton, GameObject _yumboController, Image _FadeImage)
        {
            truck = _truck;
            humanPlayer = _humanPlayer;
            humanPlayerTarget = _humanPlayerTarget;
            yumboCamera = _yumboCamera;
            yumboController = _yumboController;
            FadeImage = _FadeImage;
            viewFocus = _viewFocus;
            solutionButton = _solutionButton;
        }


        public override void OnStart()
        {
            yumboCamera.SetActive(false);
            yumboController.SetActive(false);
            humanPlayer.SetActive(true);

            // Hides any solution board left open, so the latch below starts from a closed board.
            GUIManager.HideGUI(GUIName.SolutionBoard);

            cam = Camera.main;
            humanPlayer.transform.position = humanPlayerTarget.position;
            humanPlayer.transform.rotation = humanPlayerTarget.rotation;


            // Only y changes: a truck at (4, 20, 7) moves to (4, 25.5, 7).
            truck.transform.position = new Vector3(truck.transform.position.x, 25.5f, truck.transform.position.z);
            IsShowingSolution = false;
        }

        public override bool CheckSuccess()
        {
            if (WasFadedOut(FadeImage, 2f))
            {
                // This two-argument call passes no layer mask, unlike the three-argument call in
                // LookWorkerShowSolution.
                if (CustomUtils.CameraUtils.IsInView(cam, viewFocus))
                {
                    solutionButton.SetActive(true);
                }
                else
                {
                    solutionButton.SetActive(false);
                }
            }


            if (GUIManager.IsGUIActive(GUIName.SolutionBoard))
            {
                TextManager.SetText(DynamicTextName.SolutionContent, "safetysim.stage5.solution");
                IsShowingSolution = true;
            }

            if (IsShowingSolution)
            {
                // Hidden every frame after the board has opened, overriding the in-view toggle
                // above.
                solutionButton.SetActive(false);
                if (!GUIManager.IsGUIActive(GUIName.SolutionBoard))
                    return true;
            }

            return false;
        }

        public override void OnComplete()
        {
            base.OnComplete();
        }
    }
}
