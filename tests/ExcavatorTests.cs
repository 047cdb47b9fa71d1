/*
 * Builds a full excavator scene in code for the driving, arm, sound and tip tests, then checks
 * positions, Animator speed parameters and layer playback time. ExcavatorScene.Machine resets the
 * settings singletons and lays out the on-screen sticks, the main camera, and the excavator with
 * its layers, clips, treads and probes. It then places a terrain box underneath and steps one
 * frame so every component has started. Tests feed input through Hold, joystick buttons and axes,
 * touches and the sticks' pointer calls, and read results back through Speed and Time. With
 * default settings, travel is 0.75 units a second and a one-track pivot is 7.5 degrees a second.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// A stage's excavator as a scene lays it out: "Yumbo" with its Animator controller, sound, body,
/// treads, ground probes over a "Terrain" floor, the two on-screen sticks and the main camera.
/// </summary>
public abstract class ExcavatorScene : GameTest
{
    /// <summary>
    /// Twelve lever layers, each driven by a parameter named after the layer plus "Speed", for
    /// example LeftLeverForwardSpeed.
    /// </summary>
    static readonly string[] Levers =
    {
        "RightMoveLeverForward", "RightMoveLeverBack", "LeftMoveLeverForward", "LeftMoveLeverBack",
        "RightLeverForward", "RightLeverBack", "RightLeverLeft", "RightLeverRight",
        "LeftLeverForward", "LeftLeverBack", "LeftLeverLeft", "LeftLeverRight"
    };
    protected Excavator ex;
    protected Animator anim;
    protected AudioSource source;
    protected FixedJoystick leftStick, rightStick;
    protected GameObject ground;

    protected static GameObject Part(GameObject parent, string name, float x, float y, float z)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        // A local position, so each part moves and turns with its parent.
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>An on-screen stick 200 wide, centred at (100, 100) on the screen.</summary>
    protected static T Rig<T>(T stick) where T : Joystick
    {
        // The background is a 200-square box centred at (100, 100), so it spans 0 to 200 on each
        // axis; the handle only needs to exist.
        stick.background = new GameObject(stick.name + "Background").AddComponent<RectTransform>();
        stick.background.sizeDelta = new Vector2(200, 200);
        stick.background.position = new Vector3(100, 100, 0);
        stick.handle = new GameObject(stick.name + "Handle").AddComponent<RectTransform>();
        return stick;
    }

    static FixedJoystick Stick(string name)
    {
        return Rig(new GameObject(name).AddComponent<YumboJoystick>().GetComponent<FixedJoystick>());
    }

    protected static PointerEventData At(float x, float y)
    {
        // A pointer event at a screen position, for the sticks' OnPointerDown and OnPointerUp.
        return new PointerEventData(EventSystem.current) { position = new Vector2(x, y) };
    }

    /// <summary>The machine stands on ground groundDepth below its probes; the sticks are untouched.</summary>
    protected Excavator Machine(float groundDepth = 0.5f)
    {
        // Both settings singletons are reset first, so every test starts from the default speeds
        // and pattern.
        SettingConfig.Instance.Init();
        ConfigControllerSetting.Instance.Init();
        LayerMask.SetLayer("Terrain", 8);
        // Building inside the scene load lets every field below be set before the components
        // start.
        EngineLoop.BeginSceneLoad();
        // The sticks come first, so their Update hands the Excavator this frame's values.
        leftStick = Stick("Fixed JoystickLeft");
        rightStick = Stick("Fixed JoystickRight");
        var cam = new GameObject("Main Camera");
        // The tag lets Camera.main find this camera.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<RotateCameraByTouchYOnly>();
        var go = new GameObject("Yumbo");
        anim = go.AddComponent<Animator>();
        // By index: Start poses the arms on layers 1 and 2; SetDefaultAnimationShovel centres layer 3.
        anim.AddLayer("BigArm", "BigArmSpeed", 2f, false);
        anim.AddLayer("SmallArm", "SmallArmSpeed", 2f, false);
        anim.AddLayer("Shovel", "ShovelSpeed", 1f, false);
        anim.AddLayer("GrappleOpen", "NewGrappleSpeed", 1f, false);
        anim.AddLayer("Rotate", "RotateSpeed", 10f, true);
        anim.AddLayer("GrappleRotate", "GrappleRotateSpeed", 4f, true);
        foreach (string lever in Levers) anim.AddLayer(lever, lever + "Speed", 0.25f, false);
        // Tests read the playing clip and the volume from this source.
        source = go.AddComponent<AudioSource>();
        // The stand-in resolves no contacts: the body rests on the ground without gravity.
        go.AddComponent<Rigidbody>().useGravity = false;
        ex = go.AddComponent<Excavator>();
        // Eight one-second clips, and tests identify each sound by its index in this array.
        ex.clip = Enumerable.Range(0, 8).Select(i => AudioClip.Create("clip" + i, 44100, 1, 44100, false)).ToArray();
        ex.TreadsL = Part(go, "TreadsL", -1f, 0f, 0f);
        ex.TreadsL.AddComponent<MeshRenderer>();
        ex.TreadsR = Part(go, "TreadsR", 1f, 0f, 0f);
        ex.TreadsR.AddComponent<MeshRenderer>();
        // These pivot points are separate objects from the textured treads, placed at the same
        // spots.
        ex.leftTread = Part(go, "LeftTread", -1f, 0f, 0f);
        ex.rightTread = Part(go, "RightTread", 1f, 0f, 0f);
        // Probes at the front middle and the two rear corners are level with the body's origin, so
        // they stand groundDepth above the terrain's top.
        ex.pointHigh1 = Part(go, "High1", 0f, 0f, 2f);
        ex.pointHigh2 = Part(go, "High2", -1f, 0f, -1f);
        ex.pointHigh3 = Part(go, "High3", 1f, 0f, -1f);
        ground = new GameObject("Ground") { layer = 8 };
        ground.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
        // The centre lies half the box's height below its top face, so the default 0.5 puts the
        // centre at -1 and the top at -0.5.
        ground.transform.position = new Vector3(0f, -groundDepth - 0.5f, 0f);
        EngineLoop.EndSceneLoad();
        // One frame lets Start run and pose the arms before a test begins.
        Frames(1);
        return ex;
    }

    protected static void Hold(bool down, params KeyCode[] keys)
    {
        // Keys stay down across frames until they are released with down false.
        foreach (KeyCode k in keys) Input.SetKey(k, down);
    }

    protected float Speed(string parameter) { return anim.GetFloat(parameter); }

    /// <summary>
    /// The normalised time of the layer's current state, where 1 means its clip has played to the
    /// end.
    /// </summary>
    protected float Time(string layer) { return anim.GetCurrentAnimatorStateInfo(anim.GetLayerIndex(layer)).normalizedTime; }
}

public class ExcavatorTests : ExcavatorScene
{
    [Fact]
    public void BothTrackLeversDriveAlongForwardAxisAndOneLeverPivotsOnTheOtherTrack()
    {
        Machine();
        Vector3 start = ex.transform.position;
        Hold(true, KeyCode.R, KeyCode.Y);
        Frames(50);
        // Forward travel is along -forward; the default DRIVING setting 0.5 gives 0.75 a second.
        Assert.Equal(start.z - 0.75f, ex.transform.position.z, 2);
        // The forward lever layer has played to its end, while the back one has not moved.
        Assert.Equal(1f, Time("LeftMoveLeverForward"));
        Assert.Equal(0f, Time("LeftMoveLeverBack"));
        Vector2 tread = ex.TreadsL.GetComponent<Renderer>().material.mainTextureOffset;
        // The tread texture scrolls along y only.
        Assert.True(tread.x == 0f && tread.y > 0f);

        Hold(false, KeyCode.R);
        Vector3 pivot = ex.leftTread.transform.position;
        // With Y alone the body pivots on the left tread, which stays in place, and turns -7.5
        // degrees in a second.
        Frames(50);
        Assert.Equal(360f - 7.5f, ex.transform.eulerAngles.y, 1);
        Assert.Equal(pivot.x, ex.leftTread.transform.position.x, 3);
        Assert.Equal(pivot.z, ex.leftTread.transform.position.z, 3);
    }

    [Fact]
    public void PadAndOnScreenButtonsDriveWhileLocksAndATipHoldTheMachine()
    {
        Machine();
        // PS4 JIS binds the left and right forward levers to buttons 3 and 14.
        Input.SetJoystickButton(3, true);
        Input.SetJoystickButton(14, true);
        Frames(10);
        float z = ex.transform.position.z;
        // Ten frames is 0.2 seconds, and 0.75 × 0.2 = 0.15 of travel.
        Assert.Equal(-0.15f, z, 3);
        Input.SetJoystickButton(3, false);
        Input.SetJoystickButton(14, false);
        ex.ChangeVirtualKey("virtualL2", true);
        ex.ChangeVirtualKey("virtualR2", true);
        Frames(10);
        // The virtual L2 and R2 keys drive back the same 0.15, returning to z 0.
        Assert.Equal(0f, ex.transform.position.z, 3);

        // With L2 and R2 still held, the machine must not move while travel is locked, while work
        // is stopped or while it is tipped 90 degrees on its side.
        ex.CanGoing = false;
        Frames(5);
        ex.CanGoing = true;
        ex.canWorking = false;
        Frames(5);
        ex.canWorking = true;
        ex.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
        Frames(5);
        Assert.Equal(0f, ex.transform.position.z, 3);
        // The back lever still animates even though the body stays still.
        Assert.True(Time("RightMoveLeverBack") > 0f);

        // A blocked track refuses its one-lever pivot.
        ex.ChangeVirtualKey("virtualL2", false);
        ex.ChangeVirtualKey("virtualR2", false);
        ex.transform.rotation = Quaternion.identity;
        ex.canDriveRightForwardThread = false;
        ex.ChangeVirtualKey("virtualR1", true);
        Frames(5);
        // With the right track's forward drive blocked, R1 leaves the heading at 0.
        Assert.Equal(0f, ex.transform.eulerAngles.y);
    }

    [Fact]
    public void KeysWorkSwingArmsBucketAndGrappleUntilTheClipEnds()
    {
        Machine();
        Hold(true, KeyCode.W, KeyCode.D, KeyCode.I, KeyCode.L, KeyCode.UpArrow);
        Frames(1);
        // Settings at 0 floor at 0.2 of the x6 motion multiplier; shovel and grapple turn keep their base.
        Assert.Equal(-0.168f, Speed("RotateSpeed"), 3);
        Assert.Equal(0.6f, Speed("SmallArmSpeed"), 3);
        // 6 × 0.2 = 1.2, so each arm speed is its base times 1.2; for example, a big arm base of
        // -0.3 gives -0.36.
        Assert.Equal(-0.36f, Speed("BigArmSpeed"), 3);
        Assert.Equal(0.5f, Speed("ShovelSpeed"), 3);
        Assert.Equal(1.2f, Speed("NewGrappleSpeed"), 3);
        Assert.Equal(-0.4f, Speed("GrappleRotateSpeed"), 3);
        Assert.True(ex.getGrappleOpenStatus());
        // Both lever forward layers run at speed 1 while their keys are held.
        Assert.Equal(1f, Speed("LeftLeverForwardSpeed"));
        Assert.Equal(1f, Speed("RightLeverForwardSpeed"));

        // The small arm opens from 0.36 at 0.3 of its clip a second and stops at the clip's end.
        Frames(120);
        Assert.Equal(1f, Time("SmallArm"));
        Assert.Equal(0f, Speed("SmallArmSpeed"));
        Assert.Equal(1f, Time("Shovel"));
        Assert.Equal(0f, Speed("ShovelSpeed"));
        // The big arm is still lowering and has not yet passed 0.6 of its clip.
        Assert.True(Time("BigArm") < 0.6f && Speed("BigArmSpeed") < 0f);

        Hold(false, KeyCode.W, KeyCode.D, KeyCode.I, KeyCode.L, KeyCode.UpArrow);
        Hold(true, KeyCode.J);
        Frames(1);
        Assert.Equal(-0.5f, Speed("ShovelSpeed"), 3);
        // J runs the bucket back at -0.5 and closes the grapple.
        Assert.False(ex.getGrappleOpenStatus());
        Assert.Equal(0f, Speed("RotateSpeed"));
        // Released levers run their forward layers back at -1.
        Assert.Equal(-1f, Speed("LeftLeverForwardSpeed"));
    }

    [Fact]
    public void PadBindingsFollowTheSelectedPattern()
    {
        Machine();
        // JIS: axis 1 swings, and the swing shows on the left lever's sideways layer.
        Input.SetAxis("Axis 1", 1f);
        Frames(1);
        Assert.Equal(-0.168f, Speed("RotateSpeed"), 3);
        Assert.Equal(0f, Speed("SmallArmSpeed"));
        Assert.Equal(1f, Speed("LeftLeverRightSpeed"));
        Assert.Equal(0f, Speed("LeftLeverForwardSpeed"));

        ConfigControllerSetting config = ConfigControllerSetting.Instance;
        // Komatsu, set on the shared config, takes effect on the next frame, and the same axis 1
        // now opens the small arm.
        config.selectedPattern = config.GetListPattern().First(p => p.patternID == PatternLayerID.Komatsu);
        Frames(1);
        Assert.Equal(0f, Speed("RotateSpeed"));
        Assert.Equal(0.6f, Speed("SmallArmSpeed"), 3);
        Input.SetAxis("Axis 1", 0f);
        Input.SetAxis("Axis 2", 1f);
        Frames(1);
        Assert.Equal(-0.168f, Speed("RotateSpeed"), 3);
        // Under Komatsu, axis 2 swings, and the swing shows on the left lever's forward layer.
        Assert.Equal(1f, Speed("LeftLeverForwardSpeed"));
    }

    [Fact]
    public void Ps4KomatsuBackLeversOnTheTriggerAxesDriveTheMachineBack()
    {
        Machine();
        InControl.InputManager.AttachDevice("PlayStation4");
        ConfigControllerSetting config = ConfigControllerSetting.Instance;
        config.selectedPattern = config.GetListPattern().First(p => p.patternID == PatternLayerID.Komatsu);
        Input.SetAxis("Axis 13", 1f);
        // Axis 13 at 1 and axis 12 at -1 both count as pressed, so ten frames in reverse give
        // +0.15.
        Input.SetAxis("Axis 12", -1f);
        Frames(10);
        Assert.Equal(0.15f, ex.transform.position.z, 3);
    }

    [Fact]
    public void OnScreenSticksWorkTheMachineAndHoldTheCameraStill()
    {
        Machine();
        Transform cam = Camera.main.transform;
        var turn = cam.GetComponent<RotateCameraByTouchYOnly>();
        ex.ChangePattern("patternKomatsu");
        leftStick.OnPointerDown(At(100, 180));
        Input.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(50, 0) });
        Frames(1);
        Assert.Equal(-0.168f, Speed("RotateSpeed"), 3);
        // While a stick is held, the touch drag does not turn the camera.
        Assert.False(turn.canRotateCamera);
        Assert.Equal(0f, cam.eulerAngles.y);

        leftStick.OnPointerUp(At(100, 180));
        Frames(1);
        Assert.Equal(0f, Speed("RotateSpeed"));
        // After release, the 50-pixel drag still set turns the camera 10 degrees.
        Assert.Equal(10f, cam.eulerAngles.y, 3);
        // Clears the touches so they stop turning the camera for the rest of the test.
        Input.SetTouches();

        // Under JIS the stick's swing and small-arm directions trade places.
        ex.ChangePattern("patternJIS");
        leftStick.OnPointerDown(At(100, 180));
        rightStick.OnPointerDown(At(100, 180));
        Frames(1);
        Assert.Equal(0f, Speed("RotateSpeed"));
        Assert.Equal(0.6f, Speed("SmallArmSpeed"), 3);
        // The right stick pushed up lowers the big arm at -0.36.
        Assert.Equal(-0.36f, Speed("BigArmSpeed"), 3);
    }

    [Fact]
    public void LocksAndTheGroundProbesHoldTheArms()
    {
        // The ground's top is 3 below the probes.
        Machine(groundDepth: 3f);
        Hold(true, KeyCode.I);
        Frames(2);
        // The probes stand 3 over the terrain, above MAX__HIGH_YUMBO: the big arm does not lower.
        Assert.Equal(0f, Speed("BigArmSpeed"));
        // A centre of -1 puts the top 0.5 below the probes, near enough for the big arm to lower.
        ground.transform.position = new Vector3(0f, -1f, 0f);
        Frames(1);
        Assert.Equal(-0.36f, Speed("BigArmSpeed"), 3);
        ex.changeCanDownBigArm(false);
        Frames(1);
        Assert.Equal(0f, Speed("BigArmSpeed"));
        ex.changeCanDownBigArm(true);
        // canI false stops the big arm on its own.
        ex.canI = false;
        Frames(1);
        Assert.Equal(0f, Speed("BigArmSpeed"));

        // The grapple stop blocks closing only.
        Hold(false, KeyCode.I);
        ex.ChangeGrappleStop(true);
        Hold(true, KeyCode.J);
        Frames(1);
        Assert.Equal(0f, Speed("ShovelSpeed"));
        Hold(false, KeyCode.J);
        Hold(true, KeyCode.L);
        Frames(1);
        // With the grapple stop on, J (closing) gives 0, while L (opening) still runs at 0.5.
        Assert.Equal(0.5f, Speed("ShovelSpeed"), 3);

        // With work stopped every motion stands still, whatever is held.
        Hold(true, KeyCode.W, KeyCode.D);
        ex.canWorking = false;
        Frames(1);
        foreach (string p in new[] { "RotateSpeed", "SmallArmSpeed", "ShovelSpeed", "NewGrappleSpeed" })
            Assert.Equal(0f, Speed(p));
    }

    [Fact]
    public void MachineSoundsFollowTheirPriorities()
    {
        SettingConfig.Instance.Init();
        SettingConfig.Instance.SetValue(Setting.SettingID.SOUND, 0.4f);
        // Applied before Machine, so the new source takes the volume 0.4.
        SettingConfig.Instance.ApplySetting();
        Machine();
        Assert.Equal(0.4f, source.volume);
        Hold(true, KeyCode.W);
        Frames(2);
        Assert.Same(ex.clip[0], source.clip);
        Hold(false, KeyCode.W);
        Frames(1);
        // Releasing W switches to clip 1, and driving both tracks plays clip 3.
        Assert.Same(ex.clip[1], source.clip);
        Hold(true, KeyCode.R, KeyCode.Y);
        Frames(2);
        Assert.Same(ex.clip[3], source.clip);
        Hold(false, KeyCode.R, KeyCode.Y);

        // A hit (as YumboColliderScript reports it) outranks swinging until its clip ends.
        Hold(true, KeyCode.W);
        Frames(2);
        ex.isCollison = true;
        ex.SoundPriority(5, 7);
        Frames(10);
        // Clip 7 covers the held swing for at least 10 frames; its one second is 50 frames, so 60
        // frames later swinging's clip 0 is back.
        Assert.Same(ex.clip[7], source.clip);
        Frames(50);
        Assert.Same(ex.clip[0], source.clip);

        // The bucket's clip stops on release.
        ex.isCollison = false;
        Hold(false, KeyCode.W);
        Hold(true, KeyCode.L);
        Frames(2);
        // L plays the bucket's clip 2.
        Assert.Same(ex.clip[2], source.clip);
        // The faster grapple reaches its end first; the opening bucket keeps its clip playing.
        Frames(45);
        Assert.True(source.isPlaying);
        Assert.True(ex.IsYumboWorking());
        Hold(false, KeyCode.L);
        Frames(1);
        // The clip stops within one frame of L being released.
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void TiltPastFiftyDegreesIsATipOverThatSoundsOnceAndStopsDriving()
    {
        Machine();
        // Tilts of 10 and 40 count as upright and 60 and 61 as tipped; on z, 320 and 299 read as
        // -40 and -61.
        foreach ((float x, float z, bool tipped) in new[] { (10f, 0f, false), (0f, 320f, false), (60f, 0f, true), (0f, 299f, true) })
        {
            ex.transform.rotation = Quaternion.Euler(x, 0f, z);
            Assert.Equal(tipped, ex.IsYumboFalling());
        }

        // changeRotationYumbo turns a frame's share (deltaTime) of the way each time it is called.
        ex.transform.rotation = Quaternion.identity;
        int calls = 0;
        while (!ex.IsYumboFalling())
        {
            ex.changeRotationYumbo(Quaternion.Euler(0f, 0f, 90f));
            Frames(1);
            calls++;
        }
        // From upright, 28 frames of turning towards a 90-degree roll cross the 50-degree limit.
        Assert.Equal(28, calls);
        // Tipping over plays clip 6.
        Assert.Same(ex.clip[6], source.clip);
        source.Stop();
        Vector3 at = ex.transform.position;
        Hold(true, KeyCode.R, KeyCode.Y);
        Frames(5);
        // Once the clip is stopped, driving neither moves the machine nor starts a sound.
        Assert.Equal(at, ex.transform.position);
        Assert.False(source.isPlaying);
    }
}
