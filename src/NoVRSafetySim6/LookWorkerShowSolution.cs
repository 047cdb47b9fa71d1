/*
 * Resets the excavator and worker to given positions, then waits until the player has opened and
 * closed the solution board. OnStart disables excavator work, restarts animator layer 5, places
 * both objects, turns on the worker's outline and sets the solution and guide text. Once the fade
 * check passes, CheckSuccess shows the solution button only while the worker is in view on the
 * Default layer. It latches IsShowingSolution when the SolutionBoard GUI appears and returns true
 * only after that GUI has closed again. OnComplete removes the outline and hides the button.
 */
using cakeslice;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace NoVRSafetySim6
{
    public class LookWorkerShowSolution : NextStepCondition
    {
        private GameObject yumbo;
        private GameObject worker;
        private GameObject solutionButton;
        private Image fadeImage;
        private Excavator exScript;
        private Animator exAnim;
        private Animator workerAnim;
        private Camera mainCam;
        private Vector3 yumboDefaultPos;
        private Vector3 workerDefaultPos;
        private Vector3 workerTarget;
        private WorkerController workerScript;
        private InteractiveOutlineEffect outlineScript;

        /// <summary>
        /// Set once the SolutionBoard GUI is seen active and kept true, so that a board closed
        /// later ends the step; OnStart clears it.
        /// </summary>
        private bool IsShowingSolution;
        private string solution;
        public LookWorkerShowSolution(
            GameObject _yumbo,
            Vector3 _yumboDefaultPos,
            GameObject _worker,
            Vector3 _workerDefaultPos,
            GameObject _solutionButton,
            Image _fadeImage,
            Vector3 _workerTarget,
            string _solution)
        {
            this.yumbo = _yumbo;
            this.yumboDefaultPos = _yumboDefaultPos;
            this.worker = _worker;
            this.workerDefaultPos = _workerDefaultPos;
            this.solutionButton = _solutionButton;
            this.fadeImage = _fadeImage;
            this.workerTarget = _workerTarget;
            this.solution = _solution;
        }
        public override void OnStart()
        {
            exScript = yumbo.GetComponent<Excavator>();
            exScript.canWorking = false;
            exAnim = yumbo.GetComponent<Animator>();
            // Restarts layer 5 at normalized time 0 before the excavator is moved back to its
            // default position.
            exAnim.Play(0, 5, 0);
            yumbo.transform.position = yumboDefaultPos;
            mainCam = Camera.main;
            workerAnim = worker.GetComponent<Animator>();
            workerScript = worker.GetComponent<WorkerController>();
            outlineScript = worker.GetComponent<InteractiveOutlineEffect>();
            worker.SetActive(true);
            worker.transform.position = workerDefaultPos;
            workerScript.ActiveIdleAnimation();
            outlineScript.ActiveOutline(true);
            TextManager.SetText(DynamicTextName.SolutionContent, solution);
            TextManager.SetText(DynamicTextName.Guide, "novr.stage2.guide.CheckAround");
            IsShowingSolution = false;
        }
        public override bool CheckSuccess()
        {
            // Button visibility is updated only after the fade check passes; before that the
            // button keeps whatever state it already had.
            if (WasFadedOut(fadeImage, 2))
            {
                if (CustomUtils.CameraUtils.IsInView(mainCam, worker, LayerMask.GetMask("Default")))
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
            // The latch above runs first, so this check fails on the call where the board is open;
            // true comes on a later call, once the board is inactive.
            if (IsShowingSolution && !GUIManager.IsGUIActive(GUIName.SolutionBoard))
            {
                return true;
            }
            return false;
        }
        public override void OnComplete()
        {
            outlineScript.ActiveOutline(false);
            solutionButton.SetActive(false);
        }
    }
}
