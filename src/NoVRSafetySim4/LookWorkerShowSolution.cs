/*
 * A step that puts the excavator and worker back at given positions and clears the worker's
 * falling animation. The worker is outlined and the solution text is set. Once WasFadedOut reports
 * true, the solution button shows only while the worker is in the camera's view through the
 * Default layer mask. Opening the solution board latches IsShowingSolution. The step completes on
 * the first frame the board is closed after that. OnComplete removes the outline and hides the
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NoVRSafetySim4
{
    public class LookWorkerShowSolution : NextStepCondition
    {
        GameObject Yumbo;
        GameObject Worker;
        GameObject solutionButton;
        Image FadeImage;

        Camera mainCam;

        Animator exAnim;
        Animator workerAnim;

        Vector3 YumboDefaultPos;
        Vector3 WorkerDefaultPos;

        /// <summary>
        /// Latches once the board is seen open, so closing it afterwards ends the step. It starts
        /// false in OnStart, so a board that is never opened cannot complete the step.
        /// </summary>
        bool IsShowingSolution;


        public LookWorkerShowSolution(GameObject _yumbo, Vector3 _yumboPos , GameObject _worker, Vector3 _workerPos, GameObject _solutionButton, Image _fadeImage)
        {
            Yumbo = _yumbo;
            YumboDefaultPos = _yumboPos;
            Worker = _worker;
            WorkerDefaultPos = _workerPos;
            solutionButton = _solutionButton;
            FadeImage = _fadeImage;
        }


        public override void OnStart()
        {
            exAnim = Yumbo.GetComponent<Animator>();
            workerAnim = Worker.GetComponent<Animator>();

            ActiveOutline(true);


            mainCam = Camera.main;
            // Clears the IsFalling parameter before the worker is moved back into place.
            workerAnim.SetBool("IsFalling", false);

            Yumbo.transform.position = YumboDefaultPos;
            Worker.transform.position = WorkerDefaultPos;

            TextManager.SetText(DynamicTextName.Guide, "novr.stage2.guide.LookWorker");
            TextManager.SetText(DynamicTextName.InfoState, "novr.stage2.guide.LookWorker");
            TextManager.SetText(DynamicTextName.SolutionContent, "safetysim.stage4.solution");
            IsShowingSolution = false;
        }

        public override bool CheckSuccess()
        {
            if (WasFadedOut(FadeImage, 2f))
            {
                // Before the fade-out reports done, the button keeps whatever state it already
                // had.
                if (CustomUtils.CameraUtils.IsInView(mainCam, Worker, LayerMask.GetMask("Default")))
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
                IsShowingSolution = true;
            }

            if (IsShowingSolution && !GUIManager.IsGUIActive(GUIName.SolutionBoard))
                return true;

            return false;
        }

        void ActiveOutline(bool _isActive)
        {
            // GetComponentsInChildren also includes the worker's own object and, by default, only
            // active components.
            cakeslice.Outline[] outliens = Worker.GetComponentsInChildren<cakeslice.Outline>();

            foreach (cakeslice.Outline outline in outliens)
            {
                outline.enabled = _isActive;
            }
        }

        public override void OnComplete()
        {
            ActiveOutline(false);
            solutionButton.SetActive(false);
        }
    }
}
