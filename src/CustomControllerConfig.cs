using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// One machine's gamepad layouts, kept in its own JSON file under the persistent data path.
/// Loads like ConfigControllerSetting.Init: the defaults are written when the file is missing.
/// </summary>
public abstract class CustomControllerConfig : MonoBehaviour
{
    protected string path;
    protected ControllerID selectedController;
    protected Pattern selectedPattern;
    protected Dictionary<ControllerID, List<Pattern>> listController;

    public abstract string ControllerFileName { get; }

    public abstract void SetDefaultControllerConfig();

    public abstract Pattern GetDefaultConfig(ControllerID _controllerID, PatternLayerID _patternID, bool _isActive);

    protected virtual void Awake()
    {
        path = Path.Combine(Application.persistentDataPath, ControllerFileName);
        if (!File.Exists(path))
        {
            SetDefaultControllerConfig();
        }
        listController = InteractiveJson.LoadJson<Dictionary<ControllerID, List<Pattern>>>(path);
        selectedController = PlayerPrefs.HasKey("ControllerID") ? (ControllerID)PlayerPrefs.GetInt("ControllerID") : ControllerID.PS4;
        foreach (Pattern pattern in listController[selectedController])
        {
            if (pattern.isActive)
            {
                selectedPattern = pattern;
            }
        }
    }

    public Command GetCommand(CommandID _commandID)
    {
        return selectedPattern.listCommand.Find(command => command.commandID == _commandID);
    }
}
