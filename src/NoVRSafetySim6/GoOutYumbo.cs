/*
 * A step asking the player to leave the excavator. OnStart turns off work mode, shows the exit
 * button and hooks AgreeGoOutYumbo to the choose panel's OK event. While the choose panel is open,
 * the question text is kept set. After OK, the button is hidden and the step completes once
 * WasFadedIn reports true. OnComplete restores work mode and removes the handler.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NoVRSafetySim6
{
    public class GoOutYumbo : NextStepCondition
    {
        GameObject yumbo;

        Image FadeImage;
        GameObject GoOutYumboButton;
        GameObject choosePanel;

        Excavator exScript;
        ChoosePanelSetting chooseGUIScript;


        /// <summary>
        /// Set only by the OK handler and never cleared here, so a second run of the same instance
        /// starts already agreed.
        /// </summary>
        bool isGoOutYumbo;



        public GoOutYumbo(GameObject _yumbo, GameObject _GoOutYumboButton, GameObject _choosePanel, Image _FadeImage)
        {
            yumbo = _yumbo;

            GoOutYumboButton = _GoOutYumboButton;
            choosePanel = _choosePanel;
            FadeImage = _FadeImage;
        }


        public override void OnStart()
        {

            exScript = yumbo.GetComponent<Excavator>();
            exScript.canWorking = false;


            GoOutYumboButton.SetActive(true);
            chooseGUIScript = choosePanel.GetComponent<ChoosePanelSetting>();
            // Paired with the removal in OnComplete, so OK presses after this step no longer reach
            // it.
            chooseGUIScript.OnOK += AgreeGoOutYumbo;

            TextManager.SetText(DynamicTextName.Guide, "novr.stage2.guide.GoOutYumbo");
            TextManager.SetText(DynamicTextName.InfoState, "novr.stage2.guide.GoOutYumbo");
        }

        public override bool CheckSuccess()
        {


            if (GUIManager.IsGUIActive(GUIName.ChooseTutorial))
            {
                TextManager.SetText(DynamicTextName.Question_QuestionContent, "choose.GoOutExcavator");
            }

            if (isGoOutYumbo)
            {
                // Hidden on every frame after agreement until the fade reports done.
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


        public override void OnComplete()
        {
            exScript.canWorking = true;
            chooseGUIScript.OnOK -= AgreeGoOutYumbo;
        }
    }
}
