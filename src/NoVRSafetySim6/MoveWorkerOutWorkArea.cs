/*
 * Runs a two-choice exchange on foot: the player first tells the worker to leave the work area,
 * then chooses to get into the excavator. OnStart switches from the excavator camera and
 * controller to the human player at a set pose and subscribes TalkGoOutWorkArea to the choose
 * panel's OnOK. Confirming that choice sends the worker to WorkerTarget through its agent and
 * swaps the OnOK handler to GoInYumbo, so the next OK sets the second flag. CheckSuccess needs the
 * fade check and both flags, then waits on the fade-in. OnComplete hands control back to the
 * excavator.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;
using cakeslice;

namespace NoVRSafetySim6
{
    public class MoveWorkerOutWorkArea : NextStepCondition
    {
        private GameObject yumbo;
        private GameObject worker;
        private GameObject yumboCamera;
        private GameObject yumboController;
        private GameObject humanPlayer;
        private Image fadeImage;
        private GameObject TalkButton;
        private GameObject GoInYumboButton;
        private GameObject choosePanel;
        private Transform humanPlayerTarget;
        private Transform WorkerTarget;
        private Excavator exScript;
        private ChoosePanelSetting chooseGUIScript;
        private WorkerController workerScript;
        private InteractiveOutlineEffect outlineScript;

        private Camera mainCam;
        /// <summary>
        /// Set by the first OK on the choose panel and read through IsTalkWorkerGoOut.
        /// </summary>
        private bool isTalkWorkerGoOut;
        /// <summary>
        /// Set by the second OK, after TalkGoOutWorkArea has swapped the handler.
        /// </summary>
        private bool isGoInYumbo;

        public MoveWorkerOutWorkArea(
            GameObject _Yumbo,
            GameObject _yumboCamera,
            GameObject _yumboController,
            GameObject _humanPlayer,
            GameObject _Worker,
            GameObject _TalkButton,
            GameObject _GoInYumboButton,
            GameObject _choosePanel,
            Transform _humanPlayerTarget, 
            Transform _WorkerTarget, 
            Image _FadeImage)
        {
            yumbo = _Yumbo; 
            yumboCamera = _yumboCamera;
            yumboController = _yumboController;
            humanPlayer = _humanPlayer; 
            worker = _Worker; 
            TalkButton = _TalkButton; 
            GoInYumboButton = _GoInYumboButton;
            choosePanel = _choosePanel;
            humanPlayerTarget = _humanPlayerTarget; 
            WorkerTarget = _WorkerTarget; 
            fadeImage = _FadeImage;
        }
        public override void OnStart()
        {
            exScript = yumbo.GetComponent<Excavator>();
            exScript.canWorking = false;
            workerScript = worker.GetComponent<WorkerController>();
            outlineScript = worker.GetComponent<InteractiveOutlineEffect>();
            outlineScript.ActiveOutline(true);
            yumboCamera.SetActive(false);
            yumboController.SetActive(false);
            humanPlayer.SetActive(true);
            mainCam = Camera.main;
            humanPlayer.transform.position = humanPlayerTarget.position;
            humanPlayer.transform.rotation = humanPlayerTarget.rotation;
            chooseGUIScript = choosePanel.GetComponent<ChoosePanelSetting>();
            // The handler is later swapped rather than added alongside, so each OK press advances
            // exactly one choice.
            chooseGUIScript.OnOK += TalkGoOutWorkArea;
            TextManager.SetText(DynamicTextName.Question_QuestionContent, "choose.TalkWorkerGoOut");
        }
        public override bool CheckSuccess()
        {
            // && short-circuits: IsTalkWorkerGoOut runs only after the fade check passes, and
            // IsGoInYumbo only once the talk flag is true, so the talk button is hidden and the
            // excavator button offered only at that stage.
            if (WasFadedOut(fadeImage, 2) && IsTalkWorkerGoOut() && IsGoInYumbo())
            {
                // Once all three conditions hold, the step ends on the call where
                // WasFadedIn(fadeImage, 1) reports true.
                return WasFadedIn(fadeImage, 1);
            }
            return false;
        }
        private bool IsTalkWorkerGoOut()
        {
            // The talk button is only switched on here; it is switched off only by IsGoInYumbo.
            if (CustomUtils.CameraUtils.IsInView(mainCam, worker))
            {
                TalkButton.SetActive(true);
            }
            return isTalkWorkerGoOut;
        }
        private bool IsGoInYumbo()
        {
            // Hides the talk button on each call, because reaching this method means the talk
            // choice is done.
            TalkButton.SetActive(false);
            if (CustomUtils.CameraUtils.IsInView(mainCam, yumbo))
            {
                GoInYumboButton.SetActive(true);
            }
            return isGoInYumbo;
        }
        private void TalkGoOutWorkArea()
        {
            isTalkWorkerGoOut = true;
            outlineScript.ActiveOutline(false);
            workerScript.SetActiveAgent(true);
            workerScript.Move(WorkerTarget.position);
            // A multicast delegate is immutable, so the invocation in progress still holds the old
            // list and GoInYumbo fires only on a later OK press.
            chooseGUIScript.OnOK -= TalkGoOutWorkArea;
            chooseGUIScript.OnOK += GoInYumbo;
            TextManager.SetText(DynamicTextName.Question_QuestionContent, "choose.GoInExcavator");
        }
        private void GoInYumbo()
        {
            isGoInYumbo = true;
            // After both choices this class leaves no handler on OnOK.
            chooseGUIScript.OnOK -= GoInYumbo;
        }
        public override void OnComplete()
        {
            yumboCamera.SetActive(true);
            yumboController.SetActive(true);
            humanPlayer.SetActive(false);
            // Turns off the worker agent that TalkGoOutWorkArea turned on.
            workerScript.SetActiveAgent(false);
            fadeImage.enabled = false;
            GoInYumboButton.SetActive(false);
        }
    }
}
