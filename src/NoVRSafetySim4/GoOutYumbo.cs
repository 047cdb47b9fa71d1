/*
 * A step asking the player to leave the excavator. OnStart turns off the machine's work mode and
 * starts the worker moving to a target. It also shows the exit button and hooks AgreeGoOutYumbo to
 * the choose panel's OK event. Each frame the worker sits down once stopped, and the question text
 * is kept set while the choose panel is open. After OK, the button is hidden and the step ends
 * when WasFadedIn reports true. OnComplete turns work mode back on and removes the handler.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NoVRSafetySim4
{
    public class GoOutYumbo : NextStepCondition
    {
        GameObject yumbo;
        GameObject Worker;
        Transform workerTarget;

        Image FadeImage;
        GameObject GoOutYumboButton;
        GameObject choosePanel;

        Excavator exScript;
        ChoosePanelSetting chooseGUIScript;
        WorkerController workerScript;


        /// <summary>
        /// Set only by the OK handler; it is never cleared in this class.
        /// </summary>
        bool isGoOutYumbo;



        public GoOutYumbo(GameObject _yumbo, GameObject _worker, Transform _workerTarget, GameObject _GoOutYumboButton, GameObject _choosePanel, Image _FadeImage)
        {
            yumbo = _yumbo;
            Worker = _worker;
            workerTarget = _workerTarget;
            GoOutYumboButton = _GoOutYumboButton;
            choosePanel = _choosePanel;
            FadeImage = _FadeImage;
        }


        public override void OnStart()
        {

            exScript = yumbo.GetComponent<Excavator>();
            exScript.canWorking = false;
            workerScript = Worker.GetComponent<WorkerController>();

            workerScript.SetActiveAgent(true);
            workerScript.Move(workerTarget.position);

            GoOutYumboButton.SetActive(true);
            chooseGUIScript = choosePanel.GetComponent<ChoosePanelSetting>();
            // The handler added here is removed in OnComplete, so OK presses after this step no
            // longer reach it.
            chooseGUIScript.OnOK += AgreeGoOutYumbo;

            TextManager.SetText(DynamicTextName.Guide, "novr.stage2.guide.GoOutYumbo");
            TextManager.SetText(DynamicTextName.InfoState, "novr.stage2.guide.GoOutYumbo");
        }

        public override bool CheckSuccess()
        {
            if (workerScript.IsStopMove())
                workerScript.SittingAndWorking();

            // The question text is written on every frame the panel is open, not once.
            if (GUIManager.IsGUIActive(GUIName.ChooseTutorial))
            {
                TextManager.SetText(DynamicTextName.Question_QuestionContent, "choose.GoOutExcavator");
            }

            if (isGoOutYumbo)
            {
                // The button is hidden on every frame after agreement until the fade reports done.
                GoOutYumboButton.SetActive(false);

                if (WasFadedIn(FadeImage, 1f))
                {
                    return true;
                }
            }

            return false;
        }



        void AgreeGoOutYumbo()
        {
            isGoOutYumbo = true;
        }

        void MoveWorker()
        {
        }

        public override void OnComplete()
        {
            exScript.canWorking = true;
            chooseGUIScript.OnOK -= AgreeGoOutYumbo;
        }
    }
}
