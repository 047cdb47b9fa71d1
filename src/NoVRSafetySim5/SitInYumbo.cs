/*
 * A step in which the player looks at the excavator and agrees to board it. The board button shows
 * only while the excavator is in the camera's view. The choose panel's OK event sets isGoInYumbo.
 * After that the button stays hidden, and the step completes once WasFadedIn reports true. The
 * handler is added in OnStart and removed in OnComplete.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NoVRSafetySim5
{
    public class SitInYumbo : NextStepCondition
    {
        GameObject yumbo;
        GameObject player;
        GameObject goinYumboButton;
        GameObject chooosePanel;

        Camera cam;
        Image FadeImage;

        bool isGoInYumbo;
        bool isComplete;


        ChoosePanelSetting chooseGUIScript;


        public SitInYumbo(GameObject _yumbo, GameObject _player, GameObject _button, GameObject _chooosePanel, Image _fadedImage)
        {
            yumbo = _yumbo;
            player = _player;
            goinYumboButton = _button;
            chooosePanel = _chooosePanel;
            FadeImage = _fadedImage;
        }

        public override void OnStart()
        {
            cam = Camera.main;
            chooseGUIScript = chooosePanel.GetComponent<ChoosePanelSetting>();

            // Clearing this means an OK from an earlier run does not skip the step.
            isGoInYumbo = false;

            GUIManager.HideGUI(GUIName.ChooseTutorial);

            TextManager.SetText(DynamicTextName.Question_QuestionContent, "choose.GoInExcavator");

            chooseGUIScript.OnOK += AgreeGoInYumbo;
        }

        public override bool CheckSuccess()
        {
            if (CustomUtils.CameraUtils.IsInView(cam, yumbo))
            {
                goinYumboButton.SetActive(true);
            }
            else
            {
                goinYumboButton.SetActive(false);
            }
            

            if (isGoInYumbo)
            {
                // This overrides the in-view toggle above, so after agreement the button stays
                // hidden.
                goinYumboButton.SetActive(false);

                if (WasFadedIn(FadeImage, 1f))
                {
                    // Latches, so later calls keep returning true.
                    isComplete = true;
                }
            }
           
            return isComplete;
        }

        public override void OnComplete()
        {
            chooseGUIScript.OnOK -= AgreeGoInYumbo;
        }

        void AgreeGoInYumbo()
        {
            isGoInYumbo = true;
        }
    }
}
