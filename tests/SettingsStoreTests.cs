/*
 * Tests the SettingConfig store, which is backed by SettingConfig.json under dataDir. On the first
 * run, Init writes the defaults. SetValue changes values in memory only. ApplySetting raises
 * OnApplySetting before the file holds the new values, and then writes them. RevertSetting
 * restores the saved values first and raises OnRevertSetting afterwards.
 */
using System.Collections.Generic;
using System.IO;
using Setting;
using UnityEngine;
using Xunit;

public class SettingsStoreTests : GameTest
{
    [Fact]
    public void FirstRunWritesDefaultsThenApplyAndRevertFollowTheFile()
    {
        SettingConfig config = SettingConfig.Instance;
        config.Init();
        string file = Path.Combine(dataDir, "SettingConfig.json");
        Assert.True(File.Exists(file));
        // First-run defaults: the language is Japanese, stored as the enum's value cast to float;
        // sound is 1; move speed is 0.5. The move speed can be read through GetValue with a kind
        // index or through GetSettingValue.
        Assert.Equal((float)SystemLanguage.Japanese, config.GetValue(SettingID.LANGGUAGE));
        Assert.Equal(1f, config.GetValue(SettingID.SOUND));
        Assert.Equal(0.5f, config.GetValue(SettingID.YUMBO_SPEED, (int)YUMBO_SPEED.MOVE_SPEED));
        Assert.Equal(0.5f, config.GetSettingValue(YUMBO_SPEED.MOVE_SPEED));

        var order = new List<string>();
        // Records whether the file already holds 0.3 when the event fires. The expected
        // "apply:False" shows that handlers run before the write.
        config.OnApplySetting += () => { order.Add("apply:" + File.ReadAllText(file).Contains("0.3")); };
        // "revert:0.3" shows that the unapplied 0.9 has been replaced by the saved value before
        // handlers run.
        config.OnRevertSetting += () => order.Add("revert:" + config.GetValue(SettingID.SOUND));
        config.SetValue(SettingID.SOUND, 0.3f);
        config.SetValue(SettingID.YUMBO_SPEED, 0.8f, (int)YUMBO_SPEED.BIG_ARM_SPEED);
        config.ApplySetting();
        Assert.Contains("0.3", File.ReadAllText(file));

        config.SetValue(SettingID.SOUND, 0.9f);
        config.RevertSetting();
        Assert.Equal(new[] { "apply:False", "revert:0.3" }, order);
        // The value was set under BIG_ARM_SPEED and is read back under BIG_ARM_DOWN, so both
        // members are expected to reach one entry.
        Assert.Equal(0.8f, config.GetValue(SettingID.YUMBO_SPEED, (int)YUMBO_SPEED.BIG_ARM_DOWN));

        // A second run reads the saved file instead of the defaults.
        EngineLoop.Reset();
        SettingConfig.Instance.Init();
        Assert.Equal(0.3f, SettingConfig.Instance.GetValue(SettingID.SOUND));
    }

    [Fact]
    public void SpeedKindsMatchByKindAndMissingIdsReadZero()
    {
        SettingConfig config = SettingConfig.Instance;
        config.Init();
        // The settings names alias the excavator's, so both families reach one entry.
        config.SetValue(SettingID.YUMBO_SPEED, 0.7f, (int)YUMBO_SPEED.BIG_ROTATE);
        Assert.Equal(0.7f, config.GetValue(SettingID.YUMBO_SPEED, (int)YUMBO_SPEED.ROTATE_SPEED));
        // Reads as 0, the same as SettingID.None, which has no stored value.
        Assert.Equal(0f, config.GetSettingValue(YUMBO_SPEED.SHOVEL_SPEED));
        Assert.Equal(0f, config.GetValue(SettingID.None));
    }
}
