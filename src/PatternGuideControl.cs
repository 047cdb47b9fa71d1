/*
 * Switches the settings screen between the controller setup view and a guide panel for the JIS or
 * Komatsu pattern. SetActivePatternPanel either shows the back button and guide panel while hiding
 * the setup controls, or does the reverse. It remembers the last panel it opened so that
 * BackToSettingController and DisablePatternGuide can close it. ResetPatternLayer restores the
 * current pattern's default bindings through ConfigControllerSetting and refreshes the command
 * panel.
 */
using UnityEngine;

public class PatternGuideControl : MonoBehaviour
{
    [SerializeField]
    private GameObject guideButton;

    [SerializeField]
    private GameObject backButton;

    [SerializeField]
    private GameObject OKbutton;

    [SerializeField]
    private GameObject CancelButton;

    [SerializeField]
    private GameObject patternJIS;

    [SerializeField]
    private GameObject patternKomatsu;

    [SerializeField]
    private GameObject settingController;

    [SerializeField]
    private GameObject resetButton;
    private GameObject enabledGuidePattern;

    private CommandButtonControl commandScript;

    private void Awake()
    {
        commandScript = GetComponent<CommandButtonControl>();
    }
    public void ActiveGuideButton(PatternLayerID patternLayerID)
    {
        // Hidden for Custom and none, shown for any other layer id.
        if (patternLayerID == PatternLayerID.Custom || patternLayerID == PatternLayerID.none)
        {
            guideButton.SetActive(false);
            resetButton.SetActive(false);
        }
        else
        {
            guideButton.SetActive(true);
            resetButton.SetActive(true);
        }        
    }
    public void ActiveGuidePattern(PatternLayerID patternLayerID)
    {
        switch (patternLayerID)
        {
            case PatternLayerID.JIS:
                SetActivePatternPanel(patternJIS, true);
                break;
            case PatternLayerID.Komatsu:
                SetActivePatternPanel(patternKomatsu, true);
                break;
            // Any other layer id opens no panel and leaves the view unchanged.
            default:
                break;
        }
    }
    public void BackToSettingController()
    {
        SetActivePatternPanel(enabledGuidePattern, false);
    }

    public void ResetPatternLayer()
    {
        Singleton<ConfigControllerSetting>.Instance.UpdateCurPatternDefault();
        commandScript.UpdateCommandPanel();
    }
    private void SetActivePatternPanel(GameObject patternGuidePanel, bool isActive)
    {
        backButton.SetActive(isActive);
        // This check lets a close run before any guide was opened, while enabledGuidePattern is
        // still null.
        if (patternGuidePanel)
        {
            patternGuidePanel.SetActive(isActive);
        }
        // Only opening records the panel, so the reference survives a close and the next close
        // targets the same panel.
        if (isActive)
        {
            enabledGuidePattern = patternGuidePanel;
        }         
        settingController.SetActive(!isActive);
        OKbutton.SetActive(!isActive);
        CancelButton.SetActive(!isActive);
        guideButton.SetActive(!isActive);
        resetButton.SetActive(!isActive);        
    }
    public void DisablePatternGuide()
    {
        // Closing re-shows the guide and reset buttons, so they are hidden again right after.
        SetActivePatternPanel(enabledGuidePattern, false);
        guideButton.SetActive(false);
        resetButton.SetActive(false);
    }
}
