/*
 * Checks the cab-side components, either on an excavator from ExcavatorScene.Machine or, where no
 * machine is needed, on bare objects. These are the camera-view selector, the camera rig that
 * follows a seat and turns by touch, the on-screen visibility check, the light switches, the
 * engine idle sound and the background music. Each test wires its component's fields while the
 * object is inactive, then activates it, steps frames and checks poses, flags, clips and light
 * states.
 */
using CustomUtils;
using UnityEngine;
using Xunit;

/// <summary>Around the cab: camera views, lights, the engine sound and the background music.</summary>
public class ExcavatorCabTests : ExcavatorScene
{
    /// <summary>
    /// A camera pose 2 up at the given x, turned by yaw about the vertical.
    /// </summary>
    static GameObject View(string name, float x, float yaw)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, 2f, 0f);
        go.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
        return go;
    }

    [Fact]
    public void OutsideViewsReturnToTheCabWhenTheOperatorDrivesAndLeaveLaterLocksAlone()
    {
        Machine();
        Transform cam = Camera.main.transform;
        var box = new GameObject("CameraSelectBox");
        // The box stays inactive while the four views are assigned, so the selector starts only
        // once they are set.
        box.SetActive(false);
        var views = box.AddComponent<CameraLocationControl>();
        views.frontLocal = View("Front", 0f, 0f);
        views.leftLocal = View("Left", -5f, 90f);
        views.rightLocal = View("Right", 5f, 270f);
        views.behindLocal = View("Behind", 0f, 180f);
        box.SetActive(true);
        views.ChangeCameraLocation("Left");
        // Choosing Left copies that view's position and yaw onto the main camera.
        Assert.Equal(new Vector3(-5f, 2f, 0f), cam.position);
        Assert.Equal(90f, cam.eulerAngles.y, 3);

        // The stage holds the machine; the operator's lever brings the view to the cab and frees it once.
        ex.CanGoing = false;
        // Three frames with the machine held leave the camera at the left view.
        Frames(3);
        Assert.Equal(-5f, cam.position.x);
        Hold(true, KeyCode.R);
        Frames(1);
        // One frame of the R track lever brings the camera to the front view, clears isGoOut and
        // releases the hold.
        Assert.Equal(views.frontLocal.transform.position, cam.position);
        Assert.False(views.isGoOut);
        Assert.True(ex.CanGoing);
        ex.CanGoing = false;
        Frames(5);
        // Blocking again while R is still held stays blocked, so the release happens only once.
        Assert.False(ex.CanGoing);

        views.CloseBox();
        Assert.False(box.activeSelf);
    }

    [Fact]
    public void CameraRigFollowsItsTargetAndTurnsByTouchOnlyWhenAllowed()
    {
        Machine();
        Camera main = Camera.main;
        var turn = main.GetComponent<RotateCameraByTouchYOnly>();
        var seat = Part(ex.gameObject, "Seat", 0f, 2f, 1f);
        main.gameObject.AddComponent<PlayerCamera>().CameraTarget = seat.transform;
        // Head is a child of the camera, so its local yaw is measured against the camera.
        var head = Part(main.gameObject, "Head", 0f, 0f, 0f).AddComponent<ConfigPositionCamera>();
        Hold(true, KeyCode.R, KeyCode.Y);
        Frames(10);
        Assert.Equal(seat.transform.position, main.transform.position);
        // While both track levers are held the camera sits on the seat and the head turns to 90.
        Assert.Equal(90f, head.transform.localEulerAngles.y, 3);
        head.transform.localRotation = Quaternion.identity;
        Frames(1);
        // Reset to straight ahead, the head stays there on the next frame though the levers are
        // still held, so the 90 is not reapplied every frame.
        Assert.Equal(0f, head.transform.localEulerAngles.y);
        Hold(false, KeyCode.R, KeyCode.Y);

        // A full-screen panel stops the finger turning the view until it closes.
        var full = Add<FullScreenConstraint>("FullScreenImage");
        // This touch stays set across frames, so it turns the camera as soon as turning is allowed
        // again.
        Input.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(-50, 0) });
        Frames(1);
        Assert.False(turn.enabled);
        Assert.Equal(0f, main.transform.eulerAngles.y);
        full.gameObject.SetActive(false);
        Frames(1);
        // A 50-pixel drag turns the camera 10 degrees, so -50 reads as 350.
        Assert.Equal(350f, main.transform.eulerAngles.y, 3);
    }

    [Fact]
    public void InViewNeedsTheTargetOnScreenAndUnhidden()
    {
        var cam = Add<Camera>("Cam");
        var worker = new GameObject("Worker");
        worker.transform.position = new Vector3(0f, 0f, 10f);
        worker.AddComponent<BoxCollider>();
        // The camera at the origin looks along +z: a worker 10 ahead is seen, while one behind or
        // 30 to the side is not.
        Assert.True(CameraUtils.IsInView(cam, worker));
        worker.transform.position = new Vector3(0f, 0f, -10f);
        Assert.False(CameraUtils.IsInView(cam, worker));
        worker.transform.position = new Vector3(30f, 0f, 10f);
        Assert.False(CameraUtils.IsInView(cam, worker));

        worker.transform.position = new Vector3(0f, 0f, 10f);
        LayerMask.SetLayer("Glass", 9);
        var wall = new GameObject("Wall") { layer = 9 };
        wall.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 0.2f);
        wall.transform.position = new Vector3(0f, 0f, 5f);
        // A wall on the Glass layer between them hides the worker; a mask of only Default makes
        // the check ignore that wall.
        Assert.False(CameraUtils.IsInView(cam, worker));
        Assert.True(CameraUtils.IsInView(cam, worker, LayerMask.GetMask("Default")));
    }

    [Fact]
    public void HeadlightsToggleOnPressAndBrakeLightsShowWhileAPedalIsHeld()
    {
        var head = Add<on_off_light>("Headlights");
        head.keyboard = KeyCode.T;
        head.lights = new[] { Add<Light>("LampL"), Add<Light>("LampR") };
        var brake = Add<brake_light>("BrakeLights");
        brake.keyboard = KeyCode.R;
        brake.keyboard2 = KeyCode.F;
        Light stop = Add<Light>("Stop");
        stop.enabled = false;
        brake.lights = new[] { stop };

        Input.SetKey(KeyCode.T, true);
        Frames(3);
        // Holding T for three frames switches the lamps off once rather than toggling them every
        // frame.
        Assert.False(head.lights[0].enabled || head.lights[1].enabled);
        Input.SetKey(KeyCode.T, false);
        Input.SetKey(KeyCode.R, true);
        Frames(2);
        Assert.True(stop.enabled);
        // The brake lamp follows R while it is held, and the headlights keep their state.
        Assert.False(head.lights[0].enabled);
        Input.SetKey(KeyCode.R, false);
        Frames(1);
        Assert.False(stop.enabled);
    }

    [Fact]
    public void EngineIdlesShutsOffAfterFiveQuietSecondsAndRestartsWithWork()
    {
        Machine();
        var engine = Add<AudioSource>("Engine", false);
        var sound = engine.gameObject.AddComponent<SetSoundMachine>();
        sound.volvo = ex.gameObject;
        sound.idleSound = AudioClip.Create("idle", 44100, 1, 44100, false);
        sound.offmachineSound = AudioClip.Create("off", 44100, 1, 44100, false);
        engine.gameObject.SetActive(true);
        // After 250 frames, five seconds, the idle clip plays on a loop.
        Frames(250);
        Assert.True(engine.isPlaying && engine.loop);
        Assert.Same(sound.idleSound, engine.clip);
        Frames(10);
        Assert.True(engine.isPlaying);
        Frames(60);
        // Between frames 260 and 320 of stillness the engine stops.
        Assert.False(engine.isPlaying);

        Hold(true, KeyCode.W);
        Frames(1);
        Assert.True(engine.isPlaying);
        Frames(300);
        // W restarts the engine within one frame, and with work going on it still plays six
        // seconds later.
        Assert.True(engine.isPlaying);
    }

    [Fact]
    public void BackgroundMusicPlaysItsOpeningThenLoops()
    {
        var music = Add<AudioSource>("Music", false);
        // The opening clip is three seconds long: 132300 samples at 44100 Hz.
        music.clip = AudioClip.Create("opening", 44100 * 3, 1, 44100, false);
        var bg = music.gameObject.AddComponent<BackgroundSound>();
        bg.nonFadeBgSound = AudioClip.Create("loop", 44100, 1, 44100, false);
        music.gameObject.SetActive(true);
        Frames(2);
        Assert.True(music.isPlaying);
        Assert.Equal("opening", music.clip.name);
        Frames(25);
        // By frame 27 the source holds the loop clip with looping on, and it is still playing 500
        // frames later.
        Assert.Same(bg.nonFadeBgSound, music.clip);
        Assert.True(music.loop);
        Frames(500);
        Assert.True(music.isPlaying);
    }
}
