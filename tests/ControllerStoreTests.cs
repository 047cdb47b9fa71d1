/*
 * Exercises the ConfigControllerSetting singleton without any scene. Init writes
 * ControllerSettingConfig.json with four controllers' layouts and selects the controller from the
 * ControllerID pref, or PS4 and JIS when none is stored. A rebinding is made by assigning
 * selectedCommand and calling UpdatePatternConfig. GetDuplicateCommand then reports clashes,
 * CancelSetting undoes unsaved changes, SaveConfig makes them survive the next Init, and
 * UpdateCurPatternDefault restores the defaults.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ControllerStoreTests : GameTest
{
    /// <summary>
    /// First throws if the pattern lacks the command, failing the test there.
    /// </summary>
    static Command Find(Pattern p, CommandID id) { return p.listCommand.First(c => c.commandID == id); }

    [Fact]
    public void InitWritesEveryLayoutAndSelectsStoredController()
    {
        ConfigControllerSetting config = ConfigControllerSetting.Instance;
        config.Init();
        Assert.True(File.Exists(Path.Combine(dataDir, "ControllerSettingConfig.json")));
        Assert.Equal(ControllerID.PS4, config.selectedController);
        Assert.Equal(PatternLayerID.JIS, config.selectedPattern.patternID);
        Assert.Equal(4, config.listController.Count);
        Assert.Equal("Button 4 Pressed", Find(config.selectedPattern, CommandID.DriveLeftBackWheel).buttonKeyCode);
        // Init records that the default layouts were written.
        Assert.Equal(1, PlayerPrefs.GetInt("SetDefaultControllerConfig"));

        PlayerPrefs.SetInt("ControllerID", (int)ControllerID.TAITO);
        config.Init();
        Assert.Equal(ControllerID.TAITO, config.selectedController);
        Assert.Equal("Axis 6 positive", Find(config.selectedPattern, CommandID.DriveLeftBackWheel).buttonKeyCode);
    }

    [Fact]
    public void RebindFlagsDuplicatesSavesAndCancelReverts()
    {
        ConfigControllerSetting config = ConfigControllerSetting.Instance;
        config.Init();
        Assert.Empty(config.GetDuplicateCommand());

        config.selectedCommand = new Command(CommandID.RiseBigArm, ControllerButtonType.Button, "Button 4 Pressed", true);
        config.UpdatePatternConfig();
        Pattern stored = config.GetListPattern().First(p => p.patternID == PatternLayerID.JIS);
        Assert.Equal("Button 4 Pressed", Find(stored, CommandID.RiseBigArm).buttonKeyCode);
        var dups = config.GetDuplicateCommand();
        // Both commands bound to Button 4 are reported, DriveLeftBackWheel first.
        Assert.Equal(new[] { CommandID.DriveLeftBackWheel, CommandID.RiseBigArm }, dups.Select(c => c.commandID));

        config.CancelSetting();
        // After cancelling, the first stored pattern holds the JIS default again.
        Assert.Equal("Axis 15 positive", Find(config.GetListPattern()[0], CommandID.RiseBigArm).buttonKeyCode);

        config.selectedCommand = new Command(CommandID.RiseBigArm, ControllerButtonType.Button, "Button 9 Pressed", true);
        config.UpdatePatternConfig();
        config.SaveConfig();
        config.Init();
        Assert.Equal("Button 9 Pressed", Find(config.selectedPattern, CommandID.RiseBigArm).buttonKeyCode);

        // Reset to defaults takes the stored controller and pattern ids, not the selection.
        PlayerPrefs.SetInt("PatternID", (int)PatternLayerID.JIS);
        config.UpdateCurPatternDefault();
        Assert.Equal("Axis 15 positive", Find(config.selectedPattern, CommandID.RiseBigArm).buttonKeyCode);
        // The selected pattern shares its command list with the stored one rather than holding a
        // copy.
        Assert.Same(config.selectedPattern.listCommand, config.GetListPattern()[0].listCommand);
    }
}
