/*
 * Resets the excavator, worker and rock to stored positions, lets the user watch the worker, and
 * waits for the solution board to be opened and then closed. OnStart outlines the worker,
 * re-enables the excavator with canL and canJ turned off, clears the worker's IsFalling flag and
 * sets the guide, info and solution texts. CheckSuccess shows the solution button only after the
 * fade-out check and while the worker is visible. OnComplete removes the outline and hides the
 * button.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// A state where waiting for user to watch a caution with unsafe worker behind Yumbo
/// </summary>
namespace SafetySim2
{    
    public class LookWorkerShowSolution : NextStepCondition
    {        
        private GameObject Yumbo;
        private GameObject Worker;
        private GameObject Rock;
        private GameObject solutionButton;
        private Image FadeImage;
        private Vector3 YumboDefaultPos;
        private Vector3 WorkerDefaultPos;
        private Vector3 RockDefaultPos;
        private Excavator exScript;
        private Animator exAnim;
        private Animator workerAnim;
        private Camera mainCam;
        private bool IsShowingSolution;
        public LookWorkerShowSolution(GameObject _yumbo, Vector3 _yumboPos, GameObject _worker, Vector3 _workerPos, GameObject _rock, Vector3 _rockPos, GameObject _solutionButton, Image _fadeImage)
        {
            Yumbo = _yumbo;
            YumboDefaultPos = _yumboPos;
            Worker = _worker;
            WorkerDefaultPos = _workerPos;
            Rock = _rock;
            RockDefaultPos = _rockPos;
            solutionButton = _solutionButton;
            FadeImage = _fadeImage;
        }
        public override void OnStart() {
            exScript = Yumbo.GetComponent<Excavator>();
            exAnim = Yumbo.GetComponent<Animator>();
            workerAnim = Worker.GetComponent<Animator>();
            ActiveOutline(true);
            Yumbo.transform.position = YumboDefaultPos;
            Worker.transform.position = WorkerDefaultPos;
            Rock.transform.position = RockDefaultPos;
            exScript.canWorking = true;
            exScript.canL = exScript.canJ = false;
            mainCam = Camera.main;
            workerAnim.SetBool("IsFalling", false);
            // Animator.Play with layer index 5 and normalized time 0 starts that layer from the
            // beginning each time the step starts.
            exAnim.Play(0, 5, 0f);
            TextManager.SetText(DynamicTextName.Guide, "novr.stage2.guide.LookWorker");
            TextManager.SetText(DynamicTextName.InfoState, "novr.stage2.guide.LookWorker");
            TextManager.SetText(DynamicTextName.SolutionContent, "safetysim.stage2.solution");
            IsShowingSolution = false;

        }
        public override bool CheckSuccess() {
            if (WasFadedOut(FadeImage,2f))
            {
                // The view check is limited to the Default layer mask.
                if (CustomUtils.CameraUtils.IsInView(mainCam, Worker, LayerMask.GetMask("Default")))
                    solutionButton.SetActive(true);
                else
                    solutionButton.SetActive(false);
            }
            if (GUIManager.IsGUIActive(GUIName.SolutionBoard))
            {
                IsShowingSolution = true;
            }
            // IsShowingSolution latches on the first call that sees the board open. A later call
            // that sees the board closed ends the step.
            if (IsShowingSolution)
                if (!GUIManager.IsGUIActive(GUIName.SolutionBoard))
                    return true;
            return false;
        } 
        private void ActiveOutline(bool _isActive)
        {
            // GetComponentsInChildren without includeInactive skips outlines on inactive child
            // objects, so those keep their current state.
            cakeslice.Outline[] outlines = Worker.GetComponentsInChildren<cakeslice.Outline>();
            foreach (cakeslice.Outline outline in outlines)
            {
                outline.enabled = _isActive;
            }
        }
        public override void OnComplete() {
            ActiveOutline(false);
            solutionButton.SetActive(false);
        }
    }
}
