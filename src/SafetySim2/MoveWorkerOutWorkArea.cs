/*
 * Runs a two-question sequence on foot: first the user tells the worker to leave the work area,
 * then agrees to get into the excavator. OnStart switches to the human player at
 * humanPlayerTarget, outlines the worker and subscribes TalkGoOutWorkArea to the choose panel's
 * OnOK. That handler sends the worker to WorkerTarget and swaps the subscription to GoInYumbo.
 * OnComplete hands control back to the excavator and turns the worker's agent off.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// A state where user need to talk to worker and let worker move behind an enclosure
/// </summary>
namespace SafetySim2
{    
    public class MoveWorkerOutWorkArea : NextStepCondition
    {
        private GameObject Yumbo;
        private GameObject Worker;
        private GameObject yumboCamera;
        private GameObject yumboController;
        private GameObject humanPlayer;
        private Image FadeImage;
        private GameObject TalkButton;
        private GameObject GoInYumboButton;
        private GameObject choosePanel;
        private Transform humanPlayerTarget;
        private Vector3 WorkerTarget;
        private Camera mainCam;
        private ChoosePanelSetting chooseGUIScript;
        private WorkerController workerScript;
        private Excavator exScript;
        private bool isTalkWorkerGoOut;
        private bool isGoInYumbo;
        public MoveWorkerOutWorkArea(GameObject _Yumbo, GameObject _yumboCamera, GameObject _yumboController, GameObject _humanPlayer, GameObject _Worker, GameObject _TalkButton, GameObject _GoInYumboButton, GameObject _choosePanel, Transform _humanPlayerTarget, Vector3 _WorkerTarget, Image _FadeImage)
        {
            Yumbo = _Yumbo;
            yumboCamera = _yumboCamera;
            yumboController = _yumboController;
            humanPlayer = _humanPlayer;
            Worker = _Worker;
            TalkButton = _TalkButton;
            GoInYumboButton = _GoInYumboButton;
            choosePanel = _choosePanel;
            humanPlayerTarget = _humanPlayerTarget;
            WorkerTarget = _WorkerTarget;
            FadeImage = _FadeImage;
        }
        public override void OnStart()
        {
            exScript = Yumbo.GetComponent<Excavator>();
            workerScript = Worker.GetComponent<WorkerController>();
            ActiveOutline(true);
            yumboCamera.SetActive(false);
            yumboController.SetActive(false);
            humanPlayer.SetActive(true);
            mainCam = Camera.main;
            humanPlayer.transform.position = humanPlayerTarget.position;
            humanPlayer.transform.rotation = humanPlayerTarget.rotation;
            chooseGUIScript = choosePanel.GetComponent<ChoosePanelSetting>();
            chooseGUIScript.OnOK += new System.Action(TalkGoOutWorkArea);
            TextManager.SetText(DynamicTextName.Question_QuestionContent, "choose.TalkWorkerGoOut");
        }
        public override bool CheckSuccess()
        {
            // The nested checks run in order and stop at the first false one. IsGoInYumbo and its
            // button only come into play after the talk flag is set, and WasFadedIn is checked
            // only after both answers are given.
            if (WasFadedOut(FadeImage, 2f))
                if (IsTalkWorkerGoOut())
                    if (IsGoInYumbo())
                        if (WasFadedIn(FadeImage, 1f))
                            return true;
            return false;
        }
        private bool IsTalkWorkerGoOut()
        {
            // The talk button is only ever turned on here. IsGoInYumbo turns it off once the talk
            // answer has been given.
            if (CustomUtils.CameraUtils.IsInView(mainCam, Worker))
                TalkButton.SetActive(true);
            return isTalkWorkerGoOut;
        }
        private bool IsGoInYumbo()
        {
            TalkButton.SetActive(false);
            if (CustomUtils.CameraUtils.IsInView(mainCam, Yumbo))
                GoInYumboButton.SetActive(true);
            return isGoInYumbo;
        }
        /// <summary>
        /// Delegates are immutable, so removing this handler and adding GoInYumbo during the OnOK
        /// call does not run GoInYumbo for the same click. The next OK answers the excavator
        /// question set below.
        /// </summary>
        private void TalkGoOutWorkArea()
        {
            isTalkWorkerGoOut = true;
            ActiveOutline(false);
            workerScript.Move(WorkerTarget);
            chooseGUIScript.OnOK -= new System.Action(TalkGoOutWorkArea);
            chooseGUIScript.OnOK += new System.Action(GoInYumbo);
            TextManager.SetText(DynamicTextName.Question_QuestionContent, "choose.GoInExcavator");
        }
        private void GoInYumbo()
        {
            isGoInYumbo = true;
            // After this, no handler from this step is left on OnOK.
            chooseGUIScript.OnOK -= new System.Action(GoInYumbo);
        }
        private void ActiveOutline(bool _isActive)
        {
            cakeslice.Outline[] outlines = Worker.GetComponentsInChildren<cakeslice.Outline>();
            foreach (cakeslice.Outline outline in outlines)
            {
                outline.enabled = _isActive;
            }
        }

        /// <summary>
        /// Hands control back to the machine.
        /// </summary>
        public override void OnComplete() {
            // Enabling canWorking and CanGoing, then turning the excavator camera and controller
            // back on and the player off, reverses what OnStart set up.
            exScript.canWorking = true;
            exScript.CanGoing = true;
            yumboCamera.SetActive(true);
            yumboController.SetActive(true);
            humanPlayer.SetActive(false);
            workerScript.SetActiveAgent(false);
            GoInYumboButton.SetActive(false);
        }
    }
}
