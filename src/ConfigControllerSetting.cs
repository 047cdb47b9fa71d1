/*
 * Holds every controller's key bindings as one singleton: a map from controller id to that
 * controller's patterns, where each pattern is a list of commands bound to input strings. Init
 * must run first. It sets the JSON file path used by SaveConfig and CancelSetting, writes a
 * built-in default file when none exists, loads the map, and picks the controller and active
 * pattern. Callers then set selectedController, selectedPattern and selectedCommand before calling
 * UpdatePatternConfig, GetDuplicateCommand or UpdateCurPatternDefault, which read those fields.
 * Edits stay in memory until SaveConfig writes the map back, and CancelSetting reloads the file
 * and drops them.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.IO;

public class ConfigControllerSetting : Singleton<ConfigControllerSetting>
{
    /// <summary>
    /// File under Application.persistentDataPath. It stays null until Init runs, so SaveConfig and
    /// CancelSetting depend on Init having been called first.
    /// </summary>
    private string path;

    [HideInInspector]
    public ControllerID selectedController;
    /// <summary>
    /// Read by GetDuplicateCommand and matched by patternID in UpdatePatternConfig, so it must be
    /// set before either runs.
    /// </summary>
    public Pattern selectedPattern;
    /// <summary>
    /// Source of the new binding in UpdatePatternConfig, matched to the stored command by
    /// commandID.
    /// </summary>
    public Command selectedCommand;


    /// <summary>
    /// Replaced with a new map by Init and CancelSetting, so references taken from the old map,
    /// such as selectedPattern, no longer point into it afterwards.
    /// </summary>
    public Dictionary<ControllerID, List<Pattern>> listController = new Dictionary<ControllerID, List<Pattern>>();

    public void Init()
    {
        path = Path.Combine(Application.persistentDataPath, "ControllerSettingConfig.json");
        // On first run the defaults are written to disk and then read back by the load below, so
        // in both cases the map comes from the file.
        if (!File.Exists(path))
        {
            SetDefaultControllerConfig();
        }
        listController = InteractiveJson.LoadJson<Dictionary<ControllerID, List<Pattern>>>(path);
        if (PlayerPrefs.HasKey("ControllerID"))
        {
            selectedController = (ControllerID)PlayerPrefs.GetInt("ControllerID");
        }
        else
        {
            // With no stored choice, PS4 is used.
            selectedController = ControllerID.PS4;
        }
        // If several patterns are flagged active, the last one in list order wins. If none is,
        // selectedPattern keeps its earlier value.
        foreach (Pattern pattern in GetListPattern())
        {
            if (pattern.isActive)
            {
                selectedPattern = pattern;
            }
        }
    }
    /// <summary>
    /// Returns the list object held in the map, not a copy, so changing its patterns changes
    /// listController directly. Returns null when selectedController has no entry.
    /// </summary>
    public List<Pattern> GetListPattern()
    {
        List<Pattern> listPattern = new List<Pattern>();
        if (listController.TryGetValue(selectedController, out listPattern))
        {
            return listPattern;
        }
        return null;
    }

    /// <summary>
    /// Compares each pair of commands once, with j starting after i, by exact buttonKeyCode string.
    /// It returns every command that shares its string with another, listing each only once.
    /// Example: A and C on "Axis 3 positive" and B on "Axis 1 positive" gives [A, C]. Three
    /// commands on one string appear once each. Contains uses reference equality, since Command
    /// does not override Equals.
    /// </summary>
    public List<Command> GetDuplicateCommand()
    {
        List<Command> duplicateCommands = new List<Command>();
        // Dereferences selectedPattern, which Init or SetCustomPattern must have set.
        List<Command> listCommand = selectedPattern.listCommand;
        for (var i = 0; i < listCommand.Count; i++)
        {
            for (int j = i + 1; j < listCommand.Count; j++)
            {
                if (listCommand[j].buttonKeyCode == listCommand[i].buttonKeyCode)
                {
                    if (!duplicateCommands.Contains(listCommand[i]))
                    {
                        duplicateCommands.Add(listCommand[i]);
                    }
                    if (!duplicateCommands.Contains(listCommand[j]))
                    {
                        duplicateCommands.Add(listCommand[j]);
                    }
                }
            }
        }        
        return duplicateCommands;
    }

    /// <summary>
    /// Copies buttonType and buttonKeyCode from selectedCommand into the command with the same
    /// commandID, inside the pattern with the same patternID, under selectedController. The stored
    /// command keeps its own commandID and canChange. Nothing reaches disk until SaveConfig.
    /// </summary>
    public void UpdatePatternConfig()
    {
        List<Pattern> currentListPattern = new List<Pattern> { };
        // TryGetValue replaces the empty list with the stored one, so the loops edit the map's own
        // objects. When the key is missing, the out value becomes null and that null is what the
        // assignment below stores.
        if (listController.TryGetValue(selectedController, out currentListPattern))
        {
            foreach (Pattern pattern in currentListPattern)
            {
                if (pattern.patternID == selectedPattern.patternID)
                {
                    foreach (Command command in pattern.listCommand)
                    {
                        if (command.commandID == selectedCommand.commandID)
                        {
                            command.buttonType = selectedCommand.buttonType;
                            command.buttonKeyCode = selectedCommand.buttonKeyCode;
                        }                                                       
                    }
                }
            }
        }
        // When the key existed, this puts the same list reference back under the same key.
        listController[selectedController] = currentListPattern;
    }
    /// <summary>
    /// Restores the factory bindings for the controller and pattern ids stored in PlayerPrefs,
    /// which CustomControllerSetting writes on each tab selection. GetInt yields 0 for a missing
    /// key. The matching stored pattern receives the fresh command list, and selectedPattern
    /// becomes the fresh Pattern object itself. Both share that one list, so later edits through
    /// selectedPattern.listCommand still reach listController.
    /// </summary>
    public void UpdateCurPatternDefault()
    {
        ControllerID curController = (ControllerID)PlayerPrefs.GetInt("ControllerID");
        PatternLayerID curPattern = (PatternLayerID)PlayerPrefs.GetInt("PatternID");
        // Built with isActive true. Only its listCommand is copied into the stored pattern, so the
        // stored pattern's isActive flag does not change.
        Pattern defaultPattern = GetDefaultConfig(curController, curPattern, true);
        List<Pattern> currentListPattern = new List<Pattern> { };
        if (listController.TryGetValue(curController, out currentListPattern))
        {
            foreach (Pattern pattern in currentListPattern)
            {
                if (pattern.patternID == curPattern)
                {
                    // Every stored pattern whose id matches receives the same list instance.
                    pattern.listCommand = defaultPattern.listCommand;
                }
            }
        }
        listController[curController] = currentListPattern;
        selectedPattern = defaultPattern;
    }
    /// <summary>
    /// Reloads the file into a new map, discarding unsaved edits. selectedPattern still points into
    /// the old map until it is reassigned, which RevertControllerSetting does by calling
    /// StartControl right after this.
    /// </summary>
    public void CancelSetting()
    {
        listController = InteractiveJson.LoadJson<Dictionary<ControllerID, List<Pattern>>>(path);
    }
    /// <summary>
    /// Writes the whole map, for every controller, to the path set by Init.
    /// </summary>
    public void SaveConfig()
    {
        InteractiveJson.SaveJson(listController, path);
    }
    /// <summary>
    /// Builds three patterns per known controller, with JIS active and Komatsu and Custom inactive,
    /// and writes them straight to disk without touching listController; Init loads them right
    /// after. It also sets the "SetDefaultControllerConfig" PlayerPrefs flag to 1.
    /// </summary>
    private void SetDefaultControllerConfig()
    {
        PlayerPrefs.SetInt("SetDefaultControllerConfig", 1);
        List<Pattern> defaultConfigForPS4 = new List<Pattern>();
        defaultConfigForPS4.Add(GetDefaultConfig(ControllerID.PS4, PatternLayerID.JIS, true));
        defaultConfigForPS4.Add(GetDefaultConfig(ControllerID.PS4, PatternLayerID.Komatsu, false));
        defaultConfigForPS4.Add(GetDefaultConfig(ControllerID.PS4, PatternLayerID.Custom, false));

        List<Pattern> defaultConfigForPS3 = new List<Pattern>();
        defaultConfigForPS3.Add(GetDefaultConfig(ControllerID.PS3, PatternLayerID.JIS, true));
        defaultConfigForPS3.Add(GetDefaultConfig(ControllerID.PS3, PatternLayerID.Komatsu, false));
        defaultConfigForPS3.Add(GetDefaultConfig(ControllerID.PS3, PatternLayerID.Custom, false));

        List<Pattern> defaultConfigForTAITO = new List<Pattern>();
        defaultConfigForTAITO.Add(GetDefaultConfig(ControllerID.TAITO, PatternLayerID.JIS, true));
        defaultConfigForTAITO.Add(GetDefaultConfig(ControllerID.TAITO, PatternLayerID.Komatsu, false));
        defaultConfigForTAITO.Add(GetDefaultConfig(ControllerID.TAITO, PatternLayerID.Custom, false));

        Dictionary<ControllerID, List<Pattern>> defaultListController = new Dictionary<ControllerID, List<Pattern>>();
        defaultListController.Add(ControllerID.PS4, defaultConfigForPS4);
        defaultListController.Add(ControllerID.PS3, defaultConfigForPS3);
        defaultListController.Add(ControllerID.TAITO, defaultConfigForTAITO);
        // The Custom controller key gets the very same list object as PS4 in this dictionary.
        defaultListController.Add(ControllerID.Custom, defaultConfigForPS4);

        InteractiveJson.SaveJson(defaultListController, path);
    }
    /// <summary>
    /// Builds a new Pattern with new Command objects on every call, so a caller can change the
    /// result without affecting other defaults. Komatsu and Custom share one layout per controller.
    /// Any controller other than PS4, PS3 or TAITO, and any other pattern id, yields a pattern with
    /// an empty command list. In every layout the four rotation and small-arm commands are created
    /// with canChange false.
    /// </summary>
    public Pattern GetDefaultConfig(ControllerID _controllerID, PatternLayerID _patternID, bool _isActive)
    {
        Pattern pattern = new Pattern();
        pattern.isActive = _isActive;
        pattern.patternID = _patternID;

        if (_controllerID == ControllerID.PS4)
        {
            if (_patternID == PatternLayerID.JIS)
            {
                // These key code strings are what GetDuplicateCommand compares, so two commands in
                // one pattern given the same string would be reported as duplicates.
                pattern.listCommand.Add(new Command(CommandID.DriveLeftBackWheel, ControllerButtonType.Button, "Button 4 Pressed", true));
                pattern.listCommand.Add(new Command(CommandID.DriveLeftFrontWheel, ControllerButtonType.Button, "Button 3 Pressed", true));
                pattern.listCommand.Add(new Command(CommandID.DriveRightBackWheel, ControllerButtonType.Button, "Button 5 Pressed", true));
                pattern.listCommand.Add(new Command(CommandID.DriveRightFrontWheel, ControllerButtonType.Button, "Button 14 Pressed", true));
                pattern.listCommand.Add(new Command(CommandID.RotateGrappleFollowClockwise, ControllerButtonType.AxisPositive, "Axis 7 positive", true));
                pattern.listCommand.Add(new Command(CommandID.RotateGrappleCounterClockwise, ControllerButtonType.AxisNegative, "Axis 7 negative", true));
                pattern.listCommand.Add(new Command(CommandID.OpenShovel, ControllerButtonType.AxisPositive, "Axis 14 positive", true));
                pattern.listCommand.Add(new Command(CommandID.CloseShovel, ControllerButtonType.AxisNegative, "Axis 14 negative", true));
                pattern.listCommand.Add(new Command(CommandID.RiseBigArm, ControllerButtonType.AxisPositive, "Axis 15 positive", true));
                pattern.listCommand.Add(new Command(CommandID.DownBigArm, ControllerButtonType.AxisNegative, "Axis 15 negative", true));
                pattern.listCommand.Add(new Command(CommandID.RotateRight, ControllerButtonType.AxisPositive, "Axis 1 positive", false));
                pattern.listCommand.Add(new Command(CommandID.RotateLeft, ControllerButtonType.AxisNegative, "Axis 1 negative", false));
                pattern.listCommand.Add(new Command(CommandID.OpenSmallArm, ControllerButtonType.AxisPositive, "Axis 2 positive", false));
                pattern.listCommand.Add(new Command(CommandID.CloseSmallArm, ControllerButtonType.AxisNegative, "Axis 2 negative", false));
            }
            else if (_patternID == PatternLayerID.Komatsu || _patternID == PatternLayerID.Custom)
            {
                // PS4 is the only controller whose JIS and Komatsu layouts differ in more than
                // rotation and small arm; here the wheels mix buttons and axes.
                pattern.listCommand.Add(new Command(CommandID.DriveLeftFrontWheel, ControllerButtonType.Button, "Button 4 Pressed", true));
                pattern.listCommand.Add(new Command(CommandID.DriveLeftBackWheel, ControllerButtonType.AxisPositive, "Axis 13 positive", true));
                pattern.listCommand.Add(new Command(CommandID.DriveRightFrontWheel, ControllerButtonType.Button, "Button 5 Pressed", true));
                pattern.listCommand.Add(new Command(CommandID.DriveRightBackWheel, ControllerButtonType.AxisNegative, "Axis 12 negative", true));
                pattern.listCommand.Add(new Command(CommandID.RotateGrappleFollowClockwise, ControllerButtonType.AxisNegative, "Axis 6 negative", true));
                pattern.listCommand.Add(new Command(CommandID.RotateGrappleCounterClockwise, ControllerButtonType.AxisPositive, "Axis 6 positive", true));
                pattern.listCommand.Add(new Command(CommandID.OpenShovel, ControllerButtonType.AxisPositive, "Axis 3 positive", true));
                pattern.listCommand.Add(new Command(CommandID.CloseShovel, ControllerButtonType.AxisNegative, "Axis 3 negative", true));
                pattern.listCommand.Add(new Command(CommandID.RiseBigArm, ControllerButtonType.AxisNegative, "Axis 4 negative", true));
                pattern.listCommand.Add(new Command(CommandID.DownBigArm, ControllerButtonType.AxisPositive, "Axis 4 positive", true));
                pattern.listCommand.Add(new Command(CommandID.RotateLeft, ControllerButtonType.AxisNegative, "Axis 2 negative", false));
                pattern.listCommand.Add(new Command(CommandID.RotateRight, ControllerButtonType.AxisPositive, "Axis 2 positive", false));
                pattern.listCommand.Add(new Command(CommandID.CloseSmallArm, ControllerButtonType.AxisNegative, "Axis 1 negative", false));
                pattern.listCommand.Add(new Command(CommandID.OpenSmallArm, ControllerButtonType.AxisPositive, "Axis 1 positive", false));
            }
        }
        else if (_controllerID == ControllerID.PS3)
        {
            if (_patternID == PatternLayerID.JIS)
            {
                pattern.listCommand.Add(new Command(CommandID.DriveLeftBackWheel, ControllerButtonType.AxisPositive, "Axis 13 positive", true));
                pattern.listCommand.Add(new Command(CommandID.DriveLeftFrontWheel, ControllerButtonType.AxisPositive, "Axis 24 positive", true));
                pattern.listCommand.Add(new Command(CommandID.DriveRightBackWheel, ControllerButtonType.AxisPositive, "Axis 12 positive", true));
                pattern.listCommand.Add(new Command(CommandID.DriveRightFrontWheel, ControllerButtonType.AxisPositive, "Axis 25 positive", true));
                pattern.listCommand.Add(new Command(CommandID.RotateGrappleFollowClockwise, ControllerButtonType.AxisPositive, "Axis 21 positive", true));
                pattern.listCommand.Add(new Command(CommandID.RotateGrappleCounterClockwise, ControllerButtonType.AxisNegative, "Axis 5 negative", true));
                pattern.listCommand.Add(new Command(CommandID.OpenShovel, ControllerButtonType.AxisPositive, "Axis 3 positive", true));
                pattern.listCommand.Add(new Command(CommandID.CloseShovel, ControllerButtonType.AxisNegative, "Axis 3 negative", true));
                pattern.listCommand.Add(new Command(CommandID.RiseBigArm, ControllerButtonType.AxisNegative, "Axis 4 negative", true));
                pattern.listCommand.Add(new Command(CommandID.DownBigArm, ControllerButtonType.AxisPositive, "Axis 4 positive", true));
                pattern.listCommand.Add(new Command(CommandID.RotateLeft, ControllerButtonType.AxisNegative, "Axis 1 negative", false));
                pattern.listCommand.Add(new Command(CommandID.RotateRight, ControllerButtonType.AxisPositive, "Axis 1 positive", false));
                pattern.listCommand.Add(new Command(CommandID.CloseSmallArm, ControllerButtonType.AxisNegative, "Axis 2 negative", false));
                pattern.listCommand.Add(new Command(CommandID.OpenSmallArm, ControllerButtonType.AxisPositive, "Axis 2 positive", false));
            }
            else if (_patternID == PatternLayerID.Komatsu || _patternID == PatternLayerID.Custom)
            {
                // This layout matches PS3 JIS except that rotation moves to axis 2 and the small
                // arm moves to axis 1 with its open and close directions swapped.
                pattern.listCommand.Add(new Command(CommandID.DriveLeftBackWheel, ControllerButtonType.AxisPositive, "Axis 13 positive", true));
                pattern.listCommand.Add(new Command(CommandID.DriveLeftFrontWheel, ControllerButtonType.AxisPositive, "Axis 24 positive", true));
                pattern.listCommand.Add(new Command(CommandID.DriveRightBackWheel, ControllerButtonType.AxisPositive, "Axis 12 positive", true));
                pattern.listCommand.Add(new Command(CommandID.DriveRightFrontWheel, ControllerButtonType.AxisPositive, "Axis 25 positive", true));
                pattern.listCommand.Add(new Command(CommandID.RotateGrappleFollowClockwise, ControllerButtonType.AxisPositive, "Axis 21 positive", true));
                pattern.listCommand.Add(new Command(CommandID.RotateGrappleCounterClockwise, ControllerButtonType.AxisNegative, "Axis 5 negative", true));
                pattern.listCommand.Add(new Command(CommandID.OpenShovel, ControllerButtonType.AxisPositive, "Axis 3 positive", true));
                pattern.listCommand.Add(new Command(CommandID.CloseShovel, ControllerButtonType.AxisNegative, "Axis 3 negative", true));
                pattern.listCommand.Add(new Command(CommandID.RiseBigArm, ControllerButtonType.AxisNegative, "Axis 4 negative", true));
                pattern.listCommand.Add(new Command(CommandID.DownBigArm, ControllerButtonType.AxisPositive, "Axis 4 positive", true));
                pattern.listCommand.Add(new Command(CommandID.RotateLeft, ControllerButtonType.AxisNegative, "Axis 2 negative", false));
                pattern.listCommand.Add(new Command(CommandID.RotateRight, ControllerButtonType.AxisPositive, "Axis 2 positive", false));
                pattern.listCommand.Add(new Command(CommandID.CloseSmallArm, ControllerButtonType.AxisPositive, "Axis 1 positive", false));
                pattern.listCommand.Add(new Command(CommandID.OpenSmallArm, ControllerButtonType.AxisNegative, "Axis 1 negative", false));
            }
        }
        else if (_controllerID == ControllerID.TAITO)
        {
            if (_patternID == PatternLayerID.JIS)
            {
                pattern.listCommand.Add(new Command(CommandID.DriveLeftBackWheel, ControllerButtonType.AxisPositive, "Axis 6 positive", true));
                pattern.listCommand.Add(new Command(CommandID.DriveLeftFrontWheel, ControllerButtonType.AxisNegative, "Axis 6 negative", true));
                pattern.listCommand.Add(new Command(CommandID.DriveRightBackWheel, ControllerButtonType.Button, "Button 17 Pressed", true));
                pattern.listCommand.Add(new Command(CommandID.DriveRightFrontWheel, ControllerButtonType.Button, "Button 15 Pressed", true));
                pattern.listCommand.Add(new Command(CommandID.RotateGrappleFollowClockwise, ControllerButtonType.AxisPositive, "Axis 5 positive", true));
                pattern.listCommand.Add(new Command(CommandID.RotateGrappleCounterClockwise, ControllerButtonType.AxisNegative, "Axis 5 negative", true));
                pattern.listCommand.Add(new Command(CommandID.OpenShovel, ControllerButtonType.AxisPositive, "Axis 3 positive", true));
                pattern.listCommand.Add(new Command(CommandID.CloseShovel, ControllerButtonType.AxisNegative, "Axis 3 negative", true));
                pattern.listCommand.Add(new Command(CommandID.RiseBigArm, ControllerButtonType.AxisNegative, "Axis 4 negative", true));
                pattern.listCommand.Add(new Command(CommandID.DownBigArm, ControllerButtonType.AxisPositive, "Axis 4 positive", true));
                pattern.listCommand.Add(new Command(CommandID.RotateLeft, ControllerButtonType.AxisNegative, "Axis 1 negative", false));
                pattern.listCommand.Add(new Command(CommandID.RotateRight, ControllerButtonType.AxisPositive, "Axis 1 positive", false));
                pattern.listCommand.Add(new Command(CommandID.CloseSmallArm, ControllerButtonType.AxisNegative, "Axis 2 negative", false));
                pattern.listCommand.Add(new Command(CommandID.OpenSmallArm, ControllerButtonType.AxisPositive, "Axis 2 positive", false));
            }
            else if (_patternID == PatternLayerID.Komatsu || _patternID == PatternLayerID.Custom)
            {
                // TAITO follows the same rule as PS3: identical to JIS apart from the rotation and
                // small-arm axes and the small-arm directions.
                pattern.listCommand.Add(new Command(CommandID.DriveLeftBackWheel, ControllerButtonType.AxisPositive, "Axis 6 positive", true));
                pattern.listCommand.Add(new Command(CommandID.DriveLeftFrontWheel, ControllerButtonType.AxisNegative, "Axis 6 negative", true));
                pattern.listCommand.Add(new Command(CommandID.DriveRightBackWheel, ControllerButtonType.Button, "Button 17 Pressed", true));
                pattern.listCommand.Add(new Command(CommandID.DriveRightFrontWheel, ControllerButtonType.Button, "Button 15 Pressed", true));
                pattern.listCommand.Add(new Command(CommandID.RotateGrappleFollowClockwise, ControllerButtonType.AxisPositive, "Axis 5 positive", true));
                pattern.listCommand.Add(new Command(CommandID.RotateGrappleCounterClockwise, ControllerButtonType.AxisNegative, "Axis 5 negative", true));
                pattern.listCommand.Add(new Command(CommandID.OpenShovel, ControllerButtonType.AxisPositive, "Axis 3 positive", true));
                pattern.listCommand.Add(new Command(CommandID.CloseShovel, ControllerButtonType.AxisNegative, "Axis 3 negative", true));
                pattern.listCommand.Add(new Command(CommandID.RiseBigArm, ControllerButtonType.AxisNegative, "Axis 4 negative", true));
                pattern.listCommand.Add(new Command(CommandID.DownBigArm, ControllerButtonType.AxisPositive, "Axis 4 positive", true));
                pattern.listCommand.Add(new Command(CommandID.RotateLeft, ControllerButtonType.AxisNegative, "Axis 2 negative", false));
                pattern.listCommand.Add(new Command(CommandID.RotateRight, ControllerButtonType.AxisPositive, "Axis 2 positive", false));
                pattern.listCommand.Add(new Command(CommandID.CloseSmallArm, ControllerButtonType.AxisPositive, "Axis 1 positive", false));
                pattern.listCommand.Add(new Command(CommandID.OpenSmallArm, ControllerButtonType.AxisNegative, "Axis 1 negative", false));
            }
        }


        return pattern;
    }
}
