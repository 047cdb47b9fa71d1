/*
 * Drives gaze-selection widgets through a VrRig: a look is simulated with Over and Out on the
 * item, the fire button is held with Fire, and frames are stepped to see how each
 * KIND_SELECTION_RADIAL fills its radial image and when ActivityEvent fires. Default fills the
 * rig's menu section and fires once per hold, Continuous fires again on each new look, Simplest
 * fires on the press, and Itself counts fills of a Target-tagged section in numberCheck. A last
 * test checks that DisActiveButton deactivates its four outer objects.
 */
using GardeLin;
using UnityEngine;
using VRStandardAssets.Utils;
using Xunit;

public class GazeSelectionTests : GameTest
{
    /// <summary>
    /// Each gazeable carries a VRInteractiveItem, and calling Over and Out on it stands for the
    /// gaze entering and leaving.
    /// </summary>
    static VRInteractiveItem Item(ActiveGUIVR gui) { return gui.GetComponent<VRInteractiveItem>(); }

    [Fact]
    public void GazedAndHeldItemFillsItsRadialThenFiresOnce()
    {
        var rig = new VrRig(1f);
        ActiveGUIVR menuButton = VrRig.Gazeable("StartButton", KIND_SELECTION_RADIAL.Default);
        int fired = 0;
        menuButton.ActivityEvent.AddListener(() => fired++);
        Frames(1);
        rig.custom.SetSection("start");
        Item(menuButton).Over();
        // The look alone shows the menu section through its animator's IsShow flag, before any
        // fill.
        Assert.True(rig.menuSection.GetComponent<Animator>().GetBool("IsShow"));
        VrRig.Fire(true);
        Frames(25);
        Assert.True(rig.menuSection.fillAmount > 0f);
        Assert.Equal(0, fired);
        // With this rig, 25 frames (0.5 s) leave the fill partway and 55 frames (1.1 s) complete
        // it, firing the event.
        Frames(30);
        Assert.Equal(1, fired);
        // Holding for 60 more frames still gives one firing, so a completed fill does not repeat
        // while fire stays down.
        Frames(60);
        Assert.Equal(1, fired);
    }

    [Fact]
    public void ReleaseOrLookingAwayStopsTheFill()
    {
        var rig = new VrRig(1f);
        ActiveGUIVR button = VrRig.Gazeable("Button", KIND_SELECTION_RADIAL.Default);
        int fired = 0;
        button.ActivityEvent.AddListener(() => fired++);
        Frames(1);
        // A sound section set before leaves no trace on an ordinary one.
        rig.custom.SetSection("plusSound");
        rig.custom.SetSection("button");
        Item(button).Over();
        VrRig.Fire(true);
        Frames(25);
        // Releasing fire resets the fill to zero at once but leaves the section active; only the
        // look away below hides it.
        VrRig.Fire(false);
        Frames(1);
        Assert.Equal(0f, rig.menuSection.fillAmount);
        Assert.True(rig.menuSection.gameObject.activeSelf);
        Frames(60);
        VrRig.Fire(true);
        Frames(25);
        // Looking away mid-fill also stops it: 60 more frames with fire held give no firing, and
        // IsShow turns false.
        Item(button).Out();
        Frames(60);
        Assert.Equal(0, fired);
        Assert.False(rig.menuSection.GetComponent<Animator>().GetBool("IsShow"));
    }

    [Fact]
    public void ContinuousItemFillsTheCustomRadialOnEachLookAndSimplestFiresOnPress()
    {
        // With the 0.5 rig, 30 frames (0.6 s) complete a fill, so each of the three looks fires
        // exactly once.
        var rig = new VrRig(0.5f);
        ActiveGUIVR plus = VrRig.Gazeable("PlusSpeed", KIND_SELECTION_RADIAL.Continuous, true);
        ActiveGUIVR once = VrRig.Gazeable("Once", KIND_SELECTION_RADIAL.Simplest);
        int plusFired = 0, onceFired = 0;
        plus.ActivityEvent.AddListener(() => plusFired++);
        once.ActivityEvent.AddListener(() => onceFired++);
        Frames(1);
        for (int i = 0; i < 3; i++)
        {
            Item(plus).Over();
            VrRig.Fire(true);
            Frames(30);
            VrRig.Fire(false);
            Frames(1);
            Item(plus).Out();
        }
        Assert.Equal(3, plusFired);

        // The simplest radial fires on the press itself, and once per look.
        Item(once).Over();
        VrRig.Fire(true);
        Frames(1);
        Assert.Equal(1, onceFired);
        VrRig.Fire(false);
        Frames(1);
        VrRig.Fire(true);
        Frames(1);
        Assert.Equal(1, onceFired);
    }

    [Fact]
    public void HeldFireOnThePlusSpeedItemStepsTheSpeedEachSecond()
    {
        var rig = new VrRig();
        ActiveGUIVR plus = VrRig.Gazeable("PlusSpeed", KIND_SELECTION_RADIAL.Continuous, true);
        // The tab is added inactive so its slider and percent text can be assigned before it is
        // activated.
        var tab = Add<ChangeSpeedSetting>("MoveSpeed", false);
        tab.speedSlider = Add<UnityEngine.UI.Slider>("Slider");
        tab.txtPercent = Add<TMPro.TextMeshProUGUI>("Percent");
        tab.gameObject.SetActive(true);
        // PlusSpeed is wired as the listener, so each firing of the continuous item steps the
        // speed.
        plus.ActivityEvent.AddListener(tab.PlusSpeed);
        Frames(1);
        rig.custom.SetSection("plusSpeed");
        Item(plus).Over();
        VrRig.Fire(true);
        Frames(175);    // 3.5 s held: a step each second
        Assert.Equal("30", tab.txtPercent.text);
    }

    [Fact]
    public void WarningCircleCountsOnceAndOnlyTargetsFill()
    {
        var rig = new VrRig(0.5f);
        // Itself fills whatever section the rig's itself selector points at and counts the
        // completed fills in numberCheck.
        ActiveGUIVR circle = VrRig.Gazeable("WarningCircle", KIND_SELECTION_RADIAL.Itself);
        var warning = circle.gameObject.AddComponent<ActiveWarningCircle>();
        warning.fillFullImg = new GameObject("Full").AddComponent<UnityEngine.UI.Image>();
        warning.fillFullImg.gameObject.SetActive(false);
        circle.ActivityEvent.AddListener(warning.CompleteFillWarningCircle);
        Frames(1);

        // Gazing at an image not tagged Target fills nothing.
        Item(circle).Over();
        VrRig.Fire(true);
        Frames(40);
        Assert.Equal(0, rig.itself.numberCheck);
        VrRig.Fire(false);
        Frames(1);

        // Once the selector points at the rig's target section, 30 frames with the 0.5 rig
        // complete a fill. numberCheck becomes 1, and CompleteFillWarningCircle shows the full
        // image.
        rig.itself.SetSection(rig.targetSection);
        VrRig.Fire(true);
        Frames(10);
        Assert.True(rig.targetSection.fillAmount > 0f);
        Frames(20);
        Assert.Equal(1, rig.itself.numberCheck);
        Assert.True(warning.fillFullImg.gameObject.activeSelf);
        VrRig.Fire(false);
        Frames(1);
        Item(circle).Out();
        // A new look and another full hold leave numberCheck at 1.
        Item(circle).Over();
        VrRig.Fire(true);
        Frames(40);
        Assert.Equal(1, rig.itself.numberCheck);
    }

    [Fact]
    public void DisActiveButtonHidesTheOuterButtons()
    {
        // The four collider fields are plain objects made here, and DisActiveOutsideButton
        // deactivates every one of them.
        var buttons = Add<DisActiveButton>("Buttons");
        buttons.infoCollider = new GameObject("Info");
        buttons.settingCollider = new GameObject("Setting");
        buttons.restartCollider = new GameObject("Restart");
        buttons.homeCollider = new GameObject("Home");
        buttons.DisActiveOutsideButton();
        Assert.False(buttons.infoCollider.activeSelf || buttons.settingCollider.activeSelf || buttons.restartCollider.activeSelf || buttons.homeCollider.activeSelf);
    }
}
