/*
 * Tests that a SetContraintDrive wheel trigger at the machine's left back, parented to the rig's
 * excavator, blocks one track lever while a TrailerBar-tagged box is inside it. The turn helper
 * holds a key for 5 frames and returns the signed yaw change. H turns before contact, gives 0
 * while the bar is in, and turns again after the exit; Y and F keep turning.
 */
using UnityEngine;
using Xunit;
using static DrumGrappleRig;

public class TrailerConstraintTests : GameTest
{
    [Fact]
    public void TrailerBarInsideAWheelTriggerBlocksThatTrackDirection()
    {
        // The course's manager loads the settings and pad layouts, as every stage manager does.
        SettingConfig.Instance.Init();
        ConfigControllerSetting.Instance.Init();
        EngineLoop.BeginSceneLoad();
        var rig = new DrumGrappleRig(new Vector3(0f, 1f, 0f));
        GameObject wheel = Box("LeftBackWheel", new Vector3(-1.5f, 0.5f, 2f), Vector3.one, "Untagged", true, rig.ex.gameObject);
        wheel.AddComponent<SetContraintDrive>().positionThread = SetContraintDrive.PositionThread.LeftBack;
        GameObject bar = Box("TrailerBar", new Vector3(-1.5f, 0.5f, 3f), new Vector3(3f, 0.2f, 0.2f), "TrailerBar");
        EngineLoop.EndSceneLoad();
        Frames(1);

        // The yaw a track lever turns the machine by in 5 frames.
        System.Func<KeyCode, float> turn = key =>
        {
            float before = rig.ex.transform.eulerAngles.y;
            Input.SetKey(key, true);
            Frames(5);
            Input.SetKey(key, false);
            // DeltaAngle keeps the result between -180 and 180, so a turn across 0/360 is not read
            // as a large change.
            return Mathf.DeltaAngle(before, rig.ex.transform.eulerAngles.y);
        };
        Assert.NotEqual(0f, turn(KeyCode.H));
        Touch(wheel, bar, "enter");
        Assert.Equal(0f, turn(KeyCode.H));
        Assert.NotEqual(0f, turn(KeyCode.Y));
        Assert.NotEqual(0f, turn(KeyCode.F));
        Touch(wheel, bar, "exit");
        Assert.NotEqual(0f, turn(KeyCode.H));
    }
}
