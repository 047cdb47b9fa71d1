/*
 * Drives the controller and pattern tabs of the settings screen. Choosing a tab stores its id in
 * PlayerPrefs, updates ConfigControllerSetting's selection, recolours the tab row, and refreshes
 * the guide and command panels on the same GameObject. Choosing a controller re-selects that
 * controller's active pattern. Choosing a pattern flags it as the only active one and shows the
 * error text while two of its commands share a key code. While subscribed, apply saves only when
 * there are no duplicates, revert reloads the file, and both then rebuild the tabs and
 * unsubscribe.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class CustomControllerSetting : MonoBehaviour
{
    /// <summary>
    /// Alpha of the highlighted tab panel, about 0.59.
    /// </summary>
    private const float buttonColorAlpha = 150f / 255f;
    public TextMeshProUGUI txtError;
    private UnityEngine.Color lightblueColor = new UnityEngine.Color(0f, 141f / 255f, 1f, buttonColorAlpha);
    private UnityEngine.Color blueColor = new UnityEngine.Color(0f, 141f / 255f, 1f, 1f);

    public ControllerButtonComponent[] listController;

    public ControllerButtonComponent[] listPattern;

    private CommandButtonControl commandScript;
    private PatternGuideControl patternScript;


    /// <summary>
    /// Prevents subscribing twice. UnRegisterSetting clears it so the next OnEnable subscribes
    /// again.
    /// </summary>
    bool WasRegisterApply;

    private void Awake()
    {
        // SetCustomPattern and the apply path call into both components, so they must sit on this
        // GameObject.
        commandScript = GetComponent<CommandButtonControl>();
        patternScript = GetComponent<PatternGuideControl>();
    }

    // Use this for initialization
    void Start()
    {
        StartControl();
    }

    private void OnEnable()
    {
        if (!WasRegisterApply)
        {
            Singleton<SettingConfig>.Instance.OnApplySetting += ApplyControllerSetting;
            Singleton<SettingConfig>.Instance.OnRevertSetting += RevertControllerSetting;
            WasRegisterApply = true;
        }
    }

    public void SetCustomController(GameObject _button, ControllerID _controller)
    {
        PlayerPrefs.SetInt("ControllerID", (int)_controller);
        Singleton<ConfigControllerSetting>.Instance.selectedController = _controller;
        // Set color text controller
        SetColorTabController(listController, _button);
        List<Pattern> listPattern = Singleton<ConfigControllerSetting>.Instance.GetListPattern();
        // Only a pattern flagged active reaches SetCustomPattern. If none is active, the pattern
        // tabs and selectedPattern keep their previous state.
        foreach (Pattern pattern in listPattern)
        {
            if (pattern.isActive)
            {
                foreach (ControllerButtonComponent item in this.listPattern)
                {
                    if (item.patternLayerID == pattern.patternID)
                    {
                        SetCustomPattern(item.button, pattern.patternID);
                    }
                }
            }
        }
    }

    public void SetCustomPattern(GameObject _button, PatternLayerID _pattern)
    {
        PlayerPrefs.SetInt("PatternID", (int)_pattern);
        // Set color text controller
        SetColorTabController(this.listPattern, _button);

        //hiển thị điều khiển theo pattern tương ứng
        List<Pattern> listPattern = Singleton<ConfigControllerSetting>.Instance.GetListPattern();
        foreach (Pattern pattern in listPattern)
        {
            // Flags the matching pattern active and every other one inactive, so the next
            // SetCustomController call picks this one.
            if (pattern.patternID == _pattern)
            {
                Singleton<ConfigControllerSetting>.Instance.selectedPattern = pattern;
                pattern.isActive = true;
            }
            else
            {
                pattern.isActive = false;
            }            
        }
        // Hiển thị thông báo lỗi
        List<Command> errorCommand = Singleton<ConfigControllerSetting>.Instance.GetDuplicateCommand();
        if (errorCommand.Count == 0)
        {
            txtError.gameObject.SetActive(false);
        }
        else
        {
            txtError.gameObject.SetActive(true);
        }        
        // Writes back the same list object already held in the dictionary.
        Singleton<ConfigControllerSetting>.Instance.listController[Singleton<ConfigControllerSetting>.Instance.selectedController] = listPattern;
        patternScript.ActiveGuideButton(_pattern);
        commandScript.UpdateCommandPanel(); 
    }

    /// <summary>
    /// Restores both tabs from PlayerPrefs, falling back to the first button of each array when no
    /// id is stored. A stored id with no matching button selects nothing. SetCustomController has
    /// already stored the active pattern's id, so the pattern step re-applies whatever id is stored
    /// by then.
    /// </summary>
    public void StartControl()
    {
        if (PlayerPrefs.HasKey("ControllerID"))
        {
            foreach (ControllerButtonComponent controllerButton in listController)
            {
                if ((int)controllerButton.controllerID == PlayerPrefs.GetInt("ControllerID"))
                {
                    SetCustomController(controllerButton.button, controllerButton.controllerID);
                }
            }
        }
        else
        {
            SetCustomController(listController[0].button, listController[0].controllerID);
        }

        if (PlayerPrefs.HasKey("PatternID"))
        {
            foreach (ControllerButtonComponent patternButton in listPattern)
            {
                if ((int)patternButton.patternLayerID == PlayerPrefs.GetInt("PatternID"))
                {
                    SetCustomPattern(patternButton.button, patternButton.patternLayerID);
                }
            }
        }
        else
        {
            SetCustomPattern(listPattern[0].button, listPattern[0].patternLayerID);
        }
    }

    /// <summary>
    /// On duplicates it reopens the settings board, shows the error, highlights the clashing
    /// commands, and returns while still subscribed so a later apply can try again. Otherwise it
    /// saves, rebuilds the tabs and unsubscribes.
    /// </summary>
    private void ApplyControllerSetting()
    {
        List<Command> errorCommand = Singleton<ConfigControllerSetting>.Instance.GetDuplicateCommand();
        if (errorCommand.Count == 0)
        {
            Singleton<ConfigControllerSetting>.Instance.SaveConfig();
            txtError.gameObject.SetActive(false);
            commandScript.ResetDisplay();
        }
        else
        {
            GUIManager.ShowGUI(GUIName.SettingBoard);
            txtError.gameObject.SetActive(true);
            commandScript.DisplayDuplicateCommand(errorCommand);
            return;
        }
        StartControl();
        UnRegisterSetting();
    }

    private void RevertControllerSetting()
    {
        if (txtError && txtError.gameObject.activeInHierarchy)
        {
            txtError.gameObject.SetActive(false);
        }
        // The file must be reloaded before StartControl so that the tabs and selectedPattern are
        // rebuilt from the saved state.
        Singleton<ConfigControllerSetting>.Instance.CancelSetting();
        StartControl();
        UnRegisterSetting();        
    }

    /// <summary>
    /// Matches tabs by GameObject reference. The chosen tab gets panel alpha buttonColorAlpha and
    /// white text; every other tab gets a transparent panel and blue text.
    /// </summary>
    private void SetColorTabController(ControllerButtonComponent[] listTab, GameObject button)
    {
        foreach (ControllerButtonComponent item in listTab)
        {
            if (item.button != button)
            {
                item.panelImage.color = SetAlphaColor(item.panelImage.color, 0);
                item.buttonText.color = blueColor;
            }
            else
            {
                item.panelImage.color = SetAlphaColor(item.panelImage.color, buttonColorAlpha);
                item.buttonText.color = Color.white;
            }
        }
    }

    private Color SetAlphaColor(Color color, float alpha)
    {
        Color resultColor = color;
        resultColor.a = alpha;
        return resultColor;
    }
    private void UnRegisterSetting()
    {
        WasRegisterApply = false;
        Singleton<SettingConfig>.Instance.OnApplySetting -= ApplyControllerSetting;
        Singleton<SettingConfig>.Instance.OnRevertSetting -= RevertControllerSetting;
    }
    private void OnDestroy()
    {
        // Unsubscribes only if still registered, so the singleton's events stop calling this
        // destroyed component.
        if (WasRegisterApply)
        {
            Singleton<SettingConfig>.Instance.OnApplySetting -= ApplyControllerSetting;
            Singleton<SettingConfig>.Instance.OnRevertSetting -= RevertControllerSetting;
        }
    }
}
