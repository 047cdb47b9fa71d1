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
        List<Pattern> patterns;
        if (!listController.TryGetValue(selectedController, out patterns)) patterns = new List<Pattern>();
        // The pattern chosen in the settings (PatternID), else the one the file marks active.
        selectedPattern = (PlayerPrefs.HasKey("PatternID") ? patterns.Find(p => p.patternID == (PatternLayerID)PlayerPrefs.GetInt("PatternID")) : null)
            ?? patterns.FindLast(p => p.isActive);
    }

    /// <summary>The selected pattern's binding; the default one when the file lacks it.</summary>
    public Command GetCommand(CommandID _commandID)
    {
        Command command = selectedPattern != null ? selectedPattern.listCommand.Find(c => c.commandID == _commandID) : null;
        return command ?? GetDefaultConfig(selectedController, selectedPattern != null ? selectedPattern.patternID : PatternLayerID.JIS, true)
            .listCommand.Find(c => c.commandID == _commandID);
    }
}
