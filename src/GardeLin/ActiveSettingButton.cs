/*
 * Button handlers for the pattern guide and the setting board: pattern actions go to the
 * PatternGuideControl on a parent, a reset asks for confirmation through the ResetDialog, and the
 * board either applies or reverts the SettingConfig singleton before or after closing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace GardeLin
{
    //this function use to link with button object in canvas active
    public class ActiveSettingButton : MonoBehaviour
    {
        private PatternGuideControl patternScript;

        public void Awake()
        {
            patternScript = GetComponentInParent<PatternGuideControl>();
        }

        public void ActiveGuidePattern()
        {
            // Uses the pattern currently selected in the ConfigControllerSetting singleton.
            patternScript.ActiveGuidePattern(Singleton<ConfigControllerSetting>.Instance.selectedPattern.patternID);
        }

        public void ResetPatternLayer()
        {
            GUIManager.ShowGUI(GUIName.ResetDialog);
        }

        /// <summary>
        /// The reset runs only from the dialog's accept button; cancel just closes the dialog.
        /// </summary>
        public void AcceptResetPatternLayer()
        {
            patternScript.ResetPatternLayer();
            GUIManager.HideGUI(GUIName.ResetDialog);
        }

        public void CancelResetPatternLayer()
        {
            GUIManager.HideGUI(GUIName.ResetDialog);
        }

        public void BackToControllerSetting()
        {
            patternScript.BackToSettingController();
        }

        public void AcceptSetting()
        {
            GUIManager.HideGUI(GUIName.SettingBoard);
            Singleton<SettingConfig>.Instance.ApplySetting();
        }
    
        public void DeclineSetting()
        {
            Singleton<SettingConfig>.Instance.RevertSetting();
            GUIManager.HideGUI(GUIName.SettingBoard);
        }
        
    }
}
