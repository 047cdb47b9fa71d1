/*
 * Lets the player leave the excavator. OnStart disables excavator work, shows the go-out button
 * and subscribes AgreeGoOutYumbo to the choose panel's OK. Confirming sets isGoOutYumbo, after
 * which CheckSuccess hides the button and ends the step when WasFadedIn(FadeImage, 1) reports
 * true. OnComplete enables the NavMeshObstacle and excavator work and removes the handler.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace NoVRSafetySim9
{
    public class GoOutYumbo : NextStepCondition
    {
        private GameObject yumbo; private Image FadeImage;
        private GameObject GoOutYumboButton;
        private GameObject choosePanel;
        private Excavator exScript;
        private NavMeshObstacle exObs;
        private ChoosePanelSetting chooseGUIScript;
        /// <summary>
        /// Set only by the OK handler and never cleared, so once set the step waits only on the
        /// fade.
        /// </summary>
        private bool isGoOutYumbo;
        public GoOutYumbo(GameObject _yumbo, GameObject _GoOutYumboButton, GameObject _choosePanel, Image _fadeImg)
        {
            yumbo = _yumbo;
            GoOutYumboButton = _GoOutYumboButton;
            choosePanel = _choosePanel;
            FadeImage = _fadeImg;
        }
        public override void OnStart()
        {
            exObs = yumbo.GetComponent<NavMeshObstacle>();
            exScript = yumbo.GetComponent<Excavator>();
            exScript.canWorking = false;
            GoOutYumboButton.SetActive(true);
            chooseGUIScript = choosePanel.GetComponent<ChoosePanelSetting>();
            chooseGUIScript.OnOK += AgreeGoOutYumbo;
            TextManager.SetText(DynamicTextName.Guide, "choose.GoOutExcavator");
            TextManager.SetText(DynamicTextName.InfoState, "choose.GoOutExcavator");
        }
        public override bool CheckSuccess()
        {
            // Rewrites the question text on every call while the ChooseTutorial GUI is open.
            if (GUIManager.IsGUIActive(GUIName.ChooseTutorial))
            {
                TextManager.SetText(DynamicTextName.Question_QuestionContent, "choose.GoOutExcavator");
            }
            if (isGoOutYumbo)
            {
                GoOutYumboButton.SetActive(false);
                if (WasFadedIn(FadeImage, 1))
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
        public override void OnComplete()
        {
            // The obstacle is enabled once the player is out, so NavMesh agents avoid the
            // excavator from here on.
            exObs.enabled = true;
            exScript.canWorking = true;
            // Unsubscribing here limits the handler to this step.
            chooseGUIScript.OnOK -= AgreeGoOutYumbo;
        }
    }
}
