/*
 * Checks that the gamepad alert dialog is shown with its message while no device is attached and
 * hidden once one is, and that the device helpers report the attached pad's style and, for
 * PlayStation 4 pads, the axes not to bind.
 */
using InControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GamePadCheckTests : GameTest
{
    [Fact]
    public void AlertShowsWhileNoPadIsPluggedIn()
    {
        SettingConfig.Instance.Init();
        // The dialog starts inactive, so the check on the first frame alone must switch it on; its
        // DynamicText child with the Alert name receives the message.
        var alert = Add<GUIComponent>("AlertDialog", false);
        alert.nameGUI = GUIName.AlertDialog;
        var text = new GameObject("AlertText").AddComponent<Text>();
        text.gameObject.AddComponent<DynamicText>().nameText = DynamicTextName.Alert;
        text.transform.SetParent(alert.transform);
        Add<CheckGamePadExist>("GamePadCheck");
        Frames(1);
        Assert.True(alert.gameObject.activeSelf);
        Assert.StartsWith("ゲームパッドが接続されていません", text.text);

        InputManager.AttachDevice("PlayStation4");
        // Attaching any pad hides the dialog within one frame and empties its text, and detaching
        // all brings it back a frame later.
        Frames(1);
        Assert.False(alert.gameObject.activeSelf);
        Assert.Equal("", text.text);
        InputManager.DetachAll();
        Frames(1);
        Assert.True(alert.gameObject.activeSelf);
    }

    [Fact]
    public void DevicesTellTheirStyleAndThePs4AxesNotToBind()
    {
        // With nothing attached, GetTypeDevice throws ArgumentOutOfRangeException rather than
        // returning a default style.
        Assert.Throws<System.ArgumentOutOfRangeException>(() => ConfigInputDevices.GetTypeDevice());
        Assert.Empty(ConfigInputDevices.GetDuplicateAxis());
        InputManager.AttachDevice("PlayStation3");
        Assert.Equal(InputDeviceStyle.PlayStation3, ConfigInputDevices.GetTypeDevice());
        Assert.Empty(ConfigInputDevices.GetDuplicateAxis());
        InputManager.AttachDevice("PlayStation4");
        // Two PlayStation 4 pads give their pair of axes twice, so duplicates are listed per
        // device, not merged.
        InputManager.AttachDevice("PlayStation4");
        Assert.Equal(new[] { "Axis 3", "Axis 4", "Axis 3", "Axis 4" }, ConfigInputDevices.GetDuplicateAxis());
    }
}
