/*
 * Checks how speed and control-pattern settings reach the excavator from the settings screens.
 * Values move from a panel's slider or step buttons into SettingConfig, which stores them in
 * SettingConfig.json under dataDir and applies them to the machine. The tests read that file back
 * with Stored and measure the effect with DriveOneSecond or the Animator speed parameters.
 * Reverting, cancelling and re-showing a panel must restore the last applied or submitted value,
 * and the stage pause panel must freeze the machine while it is shown.
 */
using System.Collections.Generic;
using System.IO;
using NoVR.GUI;
using Setting;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ExcavatorSettingsTests : ExcavatorScene
{
    float Stored(YUMBO_SPEED kind)
    {
        var list = InteractiveJson.LoadJson<List<SettingValue>>(Path.Combine(dataDir, "SettingConfig.json"));
        // Picks the YUMBO_SPEED entry whose kind matches, so each speed kind keeps its own stored
        // value.
        return list.Find(v => v.settingID == SettingID.YUMBO_SPEED && v.kindSettingID == (int)kind).value;
    }

    float DriveOneSecond()
    {
        float z = ex.transform.position.z;
        // R and Y together drive both tracks forward, and 50 frames make one second.
        Hold(true, KeyCode.R, KeyCode.Y);
        Frames(50);
        Hold(false, KeyCode.R, KeyCode.Y);
        // Forward travel lowers z, so start minus end is positive when the machine drives forward.
        return z - ex.transform.position.z;
    }

    ChangeSpeedSetting VrTab(YUMBO_SPEED kind)
    {
        // Added inactive and shown only after its slider and text are set.
        var tab = Add<ChangeSpeedSetting>(kind.ToString(), false);
        tab.speedID = kind;
        tab.speedSlider = Add<Slider>(kind + "Slider");
        tab.txtPercent = Add<TextMeshProUGUI>(kind + "Percent");
        tab.gameObject.SetActive(true);
        return tab;
    }

    [Fact]
    public void VrSpeedTabStepsAppliesToTheMachineAndReverts()
    {
        Machine();
        ChangeSpeedSetting move = VrTab(YUMBO_SPEED.MOVE_SPEED), arm = VrTab(YUMBO_SPEED.BIG_ARM_SPEED);
        Frames(1);
        // The default MOVE_SPEED of 0.5 shows as 50, and each PlusSpeed adds 10.
        Assert.Equal("50", move.txtPercent.text);
        move.PlusSpeed();
        Assert.Equal("60", move.txtPercent.text);
        for (int n = 0; n < 5; n++) arm.PlusSpeed();
        SettingConfig.Instance.ApplySetting();
        Assert.Equal(0.6f, Stored(YUMBO_SPEED.MOVE_SPEED), 4);
        // Travel per second is 1.5 × the move setting, so 0.75 × 2 × 0.6 gives 0.9.
        Assert.Equal(0.75f * 2f * 0.6f, DriveOneSecond(), 2);
        Hold(true, KeyCode.I);
        Frames(1);
        // The big arm's setting starts at 0, so five steps reach 0.5, and -0.3 × 6 × 0.5 = -0.9.
        Assert.Equal(-0.3f * 6f * 0.5f, Speed("BigArmSpeed"), 3);

        // Shown again, the tab takes back steps that were not applied.
        move.gameObject.SetActive(false);
        move.gameObject.SetActive(true);
        move.MinusSpeed();
        move.MinusSpeed();
        // Two steps down from 60 show 40; the revert then goes back to the applied 60 on both the
        // text and the slider.
        Assert.Equal("40", move.txtPercent.text);
        SettingConfig.Instance.RevertSetting();
        Assert.Equal("60", move.txtPercent.text);
        Assert.Equal(0.6f, move.speedSlider.value, 4);
    }

    [Fact]
    public void FlatSpeedPanelStoresOnApplyPushesOnSaveAndCancels()
    {
        Machine();
        EngineLoop.BeginSceneLoad();
        var board = new GameObject("SettingBoard");
        SaveSetting save = board.AddComponent<SaveSetting>();
        GameObject panel = Part(board, "Speed", 0f, 0f, 0f);
        SettingSpeed speed = panel.AddComponent<SettingSpeed>();
        ChangeSpeed row = Part(panel, "Move", 0f, 0f, 0f).AddComponent<ChangeSpeed>();
        row.speedID = YUMBO_SPEED.MOVE_SPEED;
        row.speedSlider = Add<Slider>("MoveSlider");
        EngineLoop.EndSceneLoad();
        // Loading the panel sets its slider from the stored 0.5.
        Assert.Equal(0.5f, row.speedSlider.value);

        row.speedSlider.value = 0.8f;
        speed.CancelSpeed();
        // Cancel puts back the value in force, 0.5, dropping the unapplied 0.8.
        Assert.Equal(0.5f, row.speedSlider.value);
        row.speedSlider.value = 0.8f;
        speed.ApplySpeed();
        save.SaveSettingConfig();
        save.ApplyYumboSetting();
        Assert.Equal(0.8f, Stored(YUMBO_SPEED.MOVE_SPEED), 4);
        // 1.5 × 0.8 = 1.2 units in one second.
        Assert.Equal(1.2f, DriveOneSecond(), 2);

        // The push to the machine happens once per showing of the row.
        row.speedSlider.value = 0.2f;
        save.ApplyYumboSetting();
        Assert.Equal(1.2f, DriveOneSecond(), 2);
    }

    [Fact]
    public void SceneMultiplierScalesTheTravelSpeed()
    {
        Machine();
        var scene = ex.gameObject.AddComponent<SetSpeedYumbo>();
        scene.multiplyMoveSpeed = 2f;
        scene.multiplyRotSpeed = 3f;
        // The default travel of 0.75 a second, times the scene's 2, gives 1.5.
        Assert.Equal(1.5f, DriveOneSecond(), 2);
        // One track alone turns the body at 3 x 7.5 degrees a second.
        Hold(true, KeyCode.Y);
        Frames(50);
        // A yaw of 337.5 is a turn of -22.5 degrees.
        Assert.Equal(360f - 22.5f, ex.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void PatternPanelPreviewsSubmitsToTheMachineAndCancelsToTheStoredOne()
    {
        PlayerPrefs.SetString("Pattern", "patternKomatsu");
        Machine();
        // The stored Pattern preference chooses the machine's pattern when it loads.
        Assert.Equal("patternKomatsu", ex.pattern);
        EngineLoop.BeginSceneLoad();
        var layer = new GameObject("PatternPanel").AddComponent<SettingPatternLayer>();
        layer.patternJIS = new GameObject("JIS");
        layer.patternKomatsu = new GameObject("Komatsu");
        EngineLoop.EndSceneLoad();
        Frames(1);
        // The panel opens showing the stored Komatsu pattern; ChangePattern previews the other one
        // and Cancel brings the stored one back.
        Assert.True(layer.patternKomatsu.activeSelf && !layer.patternJIS.activeSelf);
        layer.ChangePattern();
        Assert.True(layer.patternJIS.activeSelf && !layer.patternKomatsu.activeSelf);
        layer.CancelPattern();
        Assert.True(layer.patternKomatsu.activeSelf);

        layer.ChangePattern();
        layer.SubmitPattern();
        Assert.Equal("patternJIS", PlayerPrefs.GetString("Pattern"));
        // Under JIS the left stick pushed up opens the small arm instead of swinging.
        leftStick.OnPointerDown(At(100, 180));
        Frames(1);
        Assert.Equal(0f, Speed("RotateSpeed"));
        Assert.Equal(0.6f, Speed("SmallArmSpeed"), 3);

        // A later cancel goes back to what was submitted.
        layer.ChangePattern();
        layer.CancelPattern();
        // Cancel now returns to the submitted JIS, not to the earlier Komatsu.
        Assert.True(layer.patternJIS.activeSelf && !layer.patternKomatsu.activeSelf);
    }

    [Fact]
    public void StagePausePanelFreezesTheMachineUntilContinueThenFadesAway()
    {
        Machine();
        EngineLoop.BeginSceneLoad();
        var panel = new GameObject("SettingPanelAtStage");
        Animator fade = panel.AddComponent<Animator>();
        fade.AddLayer("Base Layer", null, 0.5f, false);
        fade.AddTransition(0, "FadedIn", "isActive", false);
        // The panel's fade Animator starts in the shown state, with isActive true.
        fade.SetBool("isActive", true);
        panel.AddComponent<SettingPanelAtStage>();
        GameObject settings = Part(panel, "Settings", 0f, 0f, 0f);
        settings.AddComponent<Animator>().SetBool("isActive", true);
        GameObject resume = Part(settings, "Continue", 0f, 0f, 0f);
        EngineLoop.EndSceneLoad();
        Hold(true, KeyCode.W);
        Frames(5);
        // While the panel is shown, holding W gives no swing.
        Assert.Equal(0f, Speed("RotateSpeed"));

        EventSystem.current.SetSelectedGameObject(resume);
        panel.GetComponent<SettingPanelAtStage>().BackContinueStage();
        Frames(1);
        // After Continue, W swings at the normal -0.168, and the inner settings Animator is told
        // to hide.
        Assert.Equal(-0.168f, Speed("RotateSpeed"), 3);
        Assert.False(settings.GetComponent<Animator>().GetBool("isActive"));
        Assert.True(panel.activeSelf);
        Frames(30);
        // The panel stays up for its fade and is inactive 30 frames later.
        Assert.False(panel.activeSelf);

        // Shown again, the panel freezes the machine again.
        fade.SetBool("isActive", true);
        panel.SetActive(true);
        Frames(2);
        Assert.True(panel.activeSelf);
        // Re-shown, the panel freezes the machine again within two frames.
        Assert.Equal(0f, Speed("RotateSpeed"));
    }
}
