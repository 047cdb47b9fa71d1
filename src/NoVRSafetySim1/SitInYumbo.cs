/*
 * Waits for the user to confirm, through the choose panel, getting into the excavator, then waits
 * for the fade-in before the step ends. OnStart subscribes AgreeGoInYumbo to the panel's OnOK and
 * sets the question text. CheckSuccess shows the go-in button only while the excavator is in the
 * main camera's view. OnComplete turns off the wire script's collision activity and unsubscribes.
 */
using UnityEngine;
/// <summary>
/// Combination of nextstep condition to create stage1
/// </summary>
namespace NoVRSafetySim1
{
    public class SitInYumbo : NextStepCondition
    {
        private GameObject yumbo;
        private GameObject player;
        private GameObject goinYumboButton;
        private GameObject chooosePanel;
        private Camera cam;
        private UnityEngine.UI.Image FadeImage;
        private ElectricalWireCollision wireScript;
        private bool isGoInYumbo;
        private bool isComplete;
        private ChoosePanelSetting chooseGUIScript;
        public SitInYumbo(GameObject _yumbo, GameObject _player, GameObject _button, GameObject _chooosePanel, ElectricalWireCollision _wireScript, UnityEngine.UI.Image _fadedImage)
        {
            yumbo = _yumbo;
            player = _player;
            goinYumboButton = _button;
            chooosePanel = _chooosePanel;
            wireScript = _wireScript;
            FadeImage = _fadedImage;
        }
        public override void OnStart()
        {
            cam = Camera.main;
            chooseGUIScript = chooosePanel.GetComponent<ChoosePanelSetting>();
            isGoInYumbo = false;
            GUIManager.HideGUI(GUIName.ChooseTutorial);
            TextManager.SetText(DynamicTextName.Question_QuestionContent, "choose.GoInExcavator");
            chooseGUIScript.OnOK += new System.Action(AgreeGoInYumbo);
        }
        public override bool CheckSuccess()
        {
            if (CustomUtils.CameraUtils.IsInView(cam, yumbo))
                goinYumboButton.SetActive(true);
            else
                goinYumboButton.SetActive(false);
            if (isGoInYumbo)
            {
                goinYumboButton.SetActive(false);//for maksure
                // After agreement the button is forced off on every call, overriding the view
                // check just above. isComplete latches once WasFadedIn returns true.
                if (WasFadedIn(FadeImage, 1f))
                {
                    isComplete = true;
                }                
            }
            return isComplete;
        }
        public override void OnComplete() {
            wireScript.DisableActivityCollision();
            // A new delegate for the same method on the same instance compares equal, so this
            // removes the handler added in OnStart.
            chooseGUIScript.OnOK -= new System.Action(AgreeGoInYumbo);
        }
        private void AgreeGoInYumbo()
        {
            isGoInYumbo = true;
        }
    }
}
