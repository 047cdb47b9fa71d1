/*
 * Stops the excavator and waits for the user to confirm leaving it through the choose panel, then
 * waits for the fade-in. OnStart disables excavator work, shows the go-out button and subscribes
 * AgreeGoOutYumbo to OnOK. OnComplete re-enables work and unsubscribes, so the handler lives only
 * for this step.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// A state where players will sit in Excavator then the screen will faded out
/// </summary>
namespace SafetySim2
{    
    public class GoOutYumbo : NextStepCondition
    {
        private GameObject yumbo;
        private Image FadeImage;
        private GameObject GoOutYumboButton;
        private GameObject choosePanel;
        private Excavator exScript;
        private ChoosePanelSetting chooseGUIScript;
        private bool isGoOutYumbo;
        public GoOutYumbo(GameObject _yumbo, GameObject _GoOutYumboButton, GameObject _choosePanel, Image _FadeImage)
        {
            yumbo = _yumbo;
            GoOutYumboButton = _GoOutYumboButton;
            choosePanel = _choosePanel;
            FadeImage = _FadeImage;
        }
        public override void OnStart() {
            exScript = yumbo.GetComponent<Excavator>();
            exScript.canWorking = false;
            GoOutYumboButton.SetActive(true);
            chooseGUIScript = choosePanel.GetComponent<ChoosePanelSetting>();
            chooseGUIScript.OnOK += new System.Action(AgreeGoOutYumbo);
            TextManager.SetText(DynamicTextName.Guide, "novr.stage2.guide.GoOutYumbo");
            TextManager.SetText(DynamicTextName.InfoState, "novr.stage2.guide.GoOutYumbo");
        }
        public override bool CheckSuccess() {
            // The question text is written on each call while the ChooseTutorial panel is open, so
            // it replaces whatever text another step put there.
            if (GUIManager.IsGUIActive(GUIName.ChooseTutorial))
                TextManager.SetText(DynamicTextName.Question_QuestionContent, "choose.GoOutExcavator");
            // isGoOutYumbo is set only by the OnOK handler. Once it is set, the button is hidden
            // on each call until WasFadedIn returns true.
            if (isGoOutYumbo)
            {
                GoOutYumboButton.SetActive(false);
                if (WasFadedIn(FadeImage, 1f))
                {
                    return true;
                }
            }
            return false;
        }
        private void AgreeGoOutYumbo()
        {
            isGoOutYumbo = true;
        }
        public override void OnComplete() {
            exScript.canWorking = true;
            chooseGUIScript.OnOK -= new System.Action(AgreeGoOutYumbo);

        }
    }
}
