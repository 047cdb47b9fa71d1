/*
 * Checks how BulldozerCustomController keeps its bindings in its own JSON file under dataDir. A
 * first load writes the default layouts, and a later load reads edited bindings for the controller
 * and pattern named in PlayerPrefs. Commands missing from the file keep their default binding.
 * LoadController creates the component and sets controllerFileName inside one scene load, so the
 * name is in place before the load ends.
 */
using System.Collections.Generic;
using System.IO;
using Bulldozer;
using UnityEngine;
using Xunit;

public class BulldozerControllerTests : GameTest
{
    const string FileName = "BulldozerControllerConfig.json";

    static BulldozerCustomController LoadController()
    {
        EngineLoop.BeginSceneLoad();
        var config = new GameObject("Bulldozer").AddComponent<BulldozerCustomController>();
        config.controllerFileName = FileName;
        EngineLoop.EndSceneLoad();
        return config;
    }

    [Fact]
    public void DefaultsAreWrittenToOwnFileThenReadBackWithStoredChoice()
    {
        BulldozerCustomController config = LoadController();
        string path = Path.Combine(dataDir, FileName);
        Assert.True(File.Exists(path));
        Assert.Equal("Button 3 Pressed", config.GetCommand(CommandID.DriveLeftFrontWheel).buttonKeyCode);

        // A binding changed in the file, and the controller and pattern chosen in the settings.
        var stored = InteractiveJson.LoadJson<Dictionary<ControllerID, List<Pattern>>>(path);
        // The written file holds four controllers' pattern lists, and index 1 of TAITO's list is
        // the one read back as Komatsu below.
        Assert.Equal(4, stored.Count);
        stored[ControllerID.TAITO][1].listCommand.Find(c => c.commandID == CommandID.RiseBigArm).buttonKeyCode = "Axis 9 negative";
        InteractiveJson.SaveJson(stored, path);
        PlayerPrefs.SetInt("ControllerID", (int)ControllerID.TAITO);
        PlayerPrefs.SetInt("PatternID", (int)PatternLayerID.Komatsu);

        config = LoadController();
        Assert.Equal("Axis 9 negative", config.GetCommand(CommandID.RiseBigArm).buttonKeyCode);
        Assert.Equal("Button 15 Pressed", config.GetCommand(CommandID.DriveRightFrontWheel).buttonKeyCode);
    }

    [Fact]
    public void CommandMissingFromFileFallsBackToDefaultBinding()
    {
        string path = Path.Combine(dataDir, FileName);
        // Only PS4 with an empty JIS pattern is written, so DownBigArm has no stored binding and
        // its default, Axis 15 negative, must come through.
        var partial = new Dictionary<ControllerID, List<Pattern>>
        {
            { ControllerID.PS4, new List<Pattern> { new Pattern { patternID = PatternLayerID.JIS, isActive = true } } }
        };
        InteractiveJson.SaveJson(partial, path);

        BulldozerCustomController config = LoadController();
        Assert.Equal("Axis 15 negative", config.GetCommand(CommandID.DownBigArm).buttonKeyCode);
    }
}
