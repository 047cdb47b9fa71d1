/*
 * Builds the stage 4 loading course in code and drives it with held keys and simulated contacts: J
 * closes the grapple, L opens it, D moves the small arm, and Touch reports a collision phase
 * between two objects. A held object becomes a child of the grapple and goes back under Materials
 * when released. The truck bed counts objects that are in its trigger, resting on its surface or
 * on another load, and lying fully within it, and the percent text shows that count over
 * MAX_PICK_OBJECT. The tests follow loading to the finish notification, the finger rule for
 * gripping, the bed's counting and alert, extra loads, and a bough breaking off.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static DrumGrappleRig;

public class GrappleLoadingTests : GameTest
{
    DrumGrappleRig rig;
    Ver1Stage4Manager stage;
    GameObject grapple, materials, truckBed, planeSurface, terrain;
    /// <summary>
    /// Slots 0 to 2 hold the grapple's three fingers, used together by Fingers or one at a time by
    /// the tests.
    /// </summary>
    readonly GameObject[] fingers = new GameObject[3];
    /// <summary>
    /// Collects each FinishedNotify payload, and a first entry of true marks a finished stage.
    /// </summary>
    readonly List<object> finished = new List<object>();

    /// <summary>
    /// An empty component, used only to register the finish listener.
    /// </summary>
    class Listener : MonoBehaviour { }

    // The loading course as the Ver1 stage 4 scene holds it: the grapple with three fingers on the arm, the
    // objects lying on the ground under "Materials", the truck bed (a trigger over the bed's surface).
    Ver1Stage4Manager LoadStage4(string objName, int count, params Vector3[] objectsAt)
    {
        // English is set before the scene load so the localized keys used below come out as
        // English text.
        MenuManager.Instance.SetLangguage(SystemLanguage.English);
        SettingConfig.Instance.SetValue(Setting.SettingID.YUMBO_SPEED, 1f, (int)YUMBO_SPEED.SMALL_ARM_SPEED);
        SettingConfig.Instance.ApplySetting();
        EngineLoop.BeginSceneLoad();
        rig = new DrumGrappleRig(new Vector3(0f, 1f, 0f));
        terrain = GameObject.Find("Terrain");
        grapple = Part(rig.ex.gameObject, "Grapple", new Vector3(6f, 3f, 0f));
        grapple.AddComponent<CheckGrappleAction>();
        for (int i = 0; i < 3; i++)
        {
            // Fingers sit at z offsets -1, 0 and 1 from the grapple and are tagged grapple1 to
            // grapple3. They are kinematic, so contacts do not push them.
            fingers[i] = Box("Finger" + (i + 1), grapple.transform.position + new Vector3(0f, 0f, i - 1f), Vector3.one * 0.3f, "grapple" + (i + 1), false, grapple);
            fingers[i].AddComponent<Rigidbody>().isKinematic = true;
            fingers[i].AddComponent<CheckGrappleHand>();
        }
        materials = new GameObject("Materials");
        for (int i = 0; i < objectsAt.Length; i++) Grabbable(objName + (i + 1), objectsAt[i], materials);
        // The bed trigger is 4 by 8, centered at (12, 1.5, 0), so it spans x 10 to 14 and z -4 to
        // 4. The plane surface under it has its top at y 1 (0.75 plus half of 0.5).
        truckBed = Box("TruckBed", new Vector3(12f, 1.5f, 0f), new Vector3(4f, 1f, 8f), "Untagged", true);
        truckBed.AddComponent<PlaneTruckCollision>();
        planeSurface = Box("PlaneSurface", new Vector3(12f, 0.75f, 0f), new Vector3(4f, 0.5f, 8f), "PlaneSurface");
        stage = new GameObject("Stage4Manager").AddComponent<Ver1Stage4Manager>();
        stage.objName = objName;
        stage.guideLocalizeKey = "Load the objects onto the truck.";
        stage.infoLocalizeKey = "Grab with all three fingers.";
        stage.numberDropTitle = "notify.NumberDumps";
        stage.volvo = rig.ex.gameObject;
        stage.planeTruck = truckBed;
        // The percent text divides by this count: with 2, each loaded object adds 50%.
        stage.MAX_PICK_OBJECT = count;
        EngineLoop.EndSceneLoad();
        new GameObject("FinishDialog").AddComponent<Listener>().RegisterListener(EventID.FinishedNotify, finished.Add);
        Frames(1);
        return stage;
    }

    // A log, pipe or tree: 3 long along z, its end points poin1 and poin2, a drop sound.
    GameObject Grabbable(string name, Vector3 at, GameObject parent, bool body = true)
    {
        // A 0.5 by 0.5 by 3 box, so lying flat its center is 0.25 above the ground.
        GameObject obj = Box(name, at, new Vector3(0.5f, 0.5f, 3f), "ObjectGrappleStage4", false, parent);
        if (body) obj.AddComponent<Rigidbody>();
        var grab = obj.AddComponent<GrappleCollision>();
        grab.grapple = grapple.transform;
        grab.objMaterial = materials.transform;
        // The end points lie 1.4 from the center along z, just inside the 1.5 half-length.
        grab.poin1 = Part(obj, "Point1", new Vector3(0f, 0f, -1.4f));
        grab.poin2 = Part(obj, "Point2", new Vector3(0f, 0f, 1.4f));
        // The clip is one second long (44100 samples at 44100 Hz), so it is still playing when
        // checked right after a release.
        obj.AddComponent<AudioSource>().clip = AudioClip.Create("drop", 44100, 1, 44100, false);
        obj.AddComponent<SetSoundDrop>();
        return obj;
    }

    GameObject Obj(string name) { return GameObject.Find("Materials/" + name); }
    string Percent { get { return rig.Text(DynamicTextName.Percent); } }

    // Holds key for n frames.
    static void Hold(KeyCode key, int n)
    {
        Input.SetKey(key, true);
        Frames(n);
        Input.SetKey(key, false);
    }

    void Fingers(GameObject obj, string phase, int count = 3)
    {
        for (int i = 0; i < count; i++) Touch(fingers[i], obj, phase, false);
    }

    // The grapple comes down over obj and closes on it; then lifts it off the ground.
    void Grab(GameObject obj)
    {
        // The grapple sits 0.4 above the object's center and closes for two frames before and two
        // frames after the fingers touch. The object then leaves its contact with the terrain.
        grapple.transform.position = obj.transform.position + Vector3.up * 0.4f;
        Input.SetKey(KeyCode.J, true);
        Frames(2);
        Fingers(obj, "enter");
        Frames(2);
        Input.SetKey(KeyCode.J, false);
        Touch(obj, terrain, "exit", false);
        Assert.Same(grapple.transform, obj.transform.parent);
    }

    // The grapple, holding obj, swings to the point above; it opens and the fingers come off.
    void Release(GameObject obj, Vector3 above)
    {
        grapple.transform.position = above + Vector3.up * 0.4f;
        Input.SetKey(KeyCode.L, true);
        // The fingers let go while L is held, so the release happens within those two frames, and
        // the 30 frames that follow let the object fall.
        Fingers(obj, "exit");
        Frames(2);
        Input.SetKey(KeyCode.L, false);
        Assert.Same(materials.transform, obj.transform.parent);
        Frames(30);
    }

    [Fact]
    public void LogsHeldByThreeFingersAreLoadedOnTheTruckAndTheStageFinishes()
    {
        LoadStage4("Woodlog", 2, new Vector3(6f, 0.25f, 0f), new Vector3(6f, 0.25f, 5f));
        Assert.Equal("Load the objects onto the truck.", rig.Text(DynamicTextName.Guide));
        Assert.Equal("0%", Percent);
        Hold(KeyCode.L, 10);
        GameObject log1 = Obj("Woodlog1"), log2 = Obj("Woodlog2");

        Grab(log1);
        // While held, the log is frozen with gravity off, so it moves only with the grapple.
        Assert.Equal(RigidbodyConstraints.FreezeAll, log1.GetComponent<Rigidbody>().constraints);
        Assert.False(log1.GetComponent<Rigidbody>().useGravity);
        Release(log1, new Vector3(11.5f, 3f, 0f));
        Assert.True(log1.GetComponent<AudioSource>().isPlaying);
        // After the fall it rests on the bed surface: a top at 1 plus half its 0.5 height gives
        // 1.25.
        Assert.Equal(1.25f, log1.transform.position.y, 2);
        Touch(log1, planeSurface, "enter", false);
        // Contact with the plane surface plus a stay in the bed trigger makes the log count: 1 of
        // 2, or 50%.
        Touch(log1, truckBed, "stay");
        Frames(1);
        Assert.Equal("50%", Percent);

        // The second log slips out of the opened grapple onto the ground: one drop. It is picked up again.
        Grab(log2);
        Release(log2, new Vector3(8f, 3f, 0f));
        // Landing on the terrain after a release counts as one drop, which the result later shows
        // as NumberDrop 1.
        Touch(log2, terrain, "enter", false);
        Frames(1);
        Grab(log2);
        Release(log2, new Vector3(12.5f, 3f, 0f));
        Touch(log2, planeSurface, "enter", false);
        Touch(log2, truckBed, "stay");
        Frames(1);
        Assert.Equal("100%", Percent);
        Assert.Null(rig.alert.gameObject.activeSelf ? "alert" : null);

        // The finish comes between 245 and 255 frames after the bed fills, that is, at about 5 s
        // (4.9 to 5.1 s at 0.02 s a frame).
        Frames(245);
        Assert.Empty(finished);
        Frames(10);
        Assert.Equal(true, finished[0]);
        Assert.Equal("Training complete!", rig.Text(DynamicTextName.Guide));
        Assert.Equal("Loads dropped", rig.Text(DynamicTextName.NumberDropTitle));
        Assert.Equal("1", rig.Text(DynamicTextName.NumberDrop));
        Assert.Equal("0", rig.Text(DynamicTextName.NumberCollision));
        // After the finish the excavator no longer works.
        Assert.False(rig.ex.canWorking);
    }

    // The animator speed a key gives for one frame: the grapple's (J closes, L opens) or the small arm's (D).
    float SpeedWith(KeyCode key, string parameter)
    {
        // One held frame sets the animator parameter, which still holds that frame's value when
        // read after the key is released.
        Hold(key, 1);
        return rig.anim.GetFloat(parameter);
    }

    [Fact]
    public void GrappleStopsClosingWhenEnoughFingersHoldAndTheArmSlowsWhileTheyTouch()
    {
        LoadStage4("Woodlog", 2, new Vector3(6f, 0.25f, 0f), new Vector3(6f, 0.25f, 1f));
        GameObject log1 = Obj("Woodlog1"), log2 = Obj("Woodlog2");
        Hold(KeyCode.L, 20);
        // With the grapple open and nothing touched, D drives the small arm at 3.
        Assert.Equal(3f, SpeedWith(KeyCode.D, "SmallArmSpeed"), 3);

        // One object: two fingers do not hold it, the third does; the grapple stops closing and the arm slows.
        Fingers(log1, "enter", 2);
        // A negative NewGrappleSpeed means the grapple is still closing.
        Assert.True(SpeedWith(KeyCode.J, "NewGrappleSpeed") < 0f);
        Assert.Same(materials.transform, log1.transform.parent);
        Touch(fingers[2], log1, "enter", false);
        Frames(1);
        Assert.Equal(0f, SpeedWith(KeyCode.J, "NewGrappleSpeed"));
        Assert.Same(grapple.transform, log1.transform.parent);
        // While an object is held, the small arm runs at 0.9 instead of 3.
        Assert.Equal(0.9f, SpeedWith(KeyCode.D, "SmallArmSpeed"), 3);

        // Opening while the first finger still touches holds back the big arm's lowering.
        Assert.True(rig.ex.canI);
        Assert.True(SpeedWith(KeyCode.L, "NewGrappleSpeed") > 0f);
        Frames(1);
        // One frame after opening with the fingers still touching, canI turns false, and it turns
        // true again once they let go.
        Assert.False(rig.ex.canI);
        Assert.True(rig.ex.getGrappleOpenStatus());
        Fingers(log1, "exit");
        Frames(1);
        Assert.Same(materials.transform, log1.transform.parent);
        Assert.True(rig.ex.canI);
        Assert.Equal(3f, SpeedWith(KeyCode.D, "SmallArmSpeed"), 3);

        // Two objects between the fingers: two fingers are enough.
        Touch(fingers[0], log1, "enter", false);
        Touch(fingers[1], log2, "enter", false);
        Frames(1);
        Assert.Equal(0f, SpeedWith(KeyCode.J, "NewGrappleSpeed"));
        // With one finger off the second log, only one object is gripped, so the grapple starts
        // closing again.
        Touch(fingers[1], log2, "exit", false);
        Frames(1);
        Assert.True(SpeedWith(KeyCode.J, "NewGrappleSpeed") < 0f);
    }

    [Fact]
    public void TruckBedCountsObjectsLyingFullyOnItAndAlertsWhileOneSticksOut()
    {
        LoadStage4("SteelPipe", 2, new Vector3(12f, 1.25f, 0f), new Vector3(6f, 0.25f, 0f));
        GameObject pipe1 = Obj("SteelPipe1"), pipe2 = Obj("SteelPipe2");
        // Contact with the trigger alone does not count: the percent stays 0% until the pipe also
        // touches the plane surface.
        Touch(pipe1, truckBed, "stay");
        Frames(1);
        Assert.Equal("0%", Percent);
        Touch(pipe1, planeSurface, "stay", false);
        Touch(pipe1, truckBed, "stay");
        Frames(1);
        Assert.Equal("50%", Percent);

        // The second pipe lies across the first, its end over the bed's side.
        pipe2.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        // Turned 90 degrees, the pipe runs along x from 11.5 to 14.5, past the bed's edge at 14,
        // so the alert shows and the pipe is not counted. Moved to x 12, it spans 10.5 to 13.5 and
        // counts while resting on the first pipe.
        pipe2.transform.position = new Vector3(13f, 1.75f, 0f);
        Touch(pipe2, pipe1, "stay", false);
        Touch(pipe2, truckBed, "stay");
        Frames(1);
        Assert.True(rig.alert.gameObject.activeSelf);
        Assert.Equal("The steel pipe fell outside the truck bed.", rig.Text(DynamicTextName.Alert));
        Assert.Equal("50%", Percent);
        pipe2.transform.position = new Vector3(12f, 1.75f, 0f);
        Frames(1);
        Assert.False(rig.alert.gameObject.activeSelf);
        Assert.Equal("100%", Percent);
        // Leaving the trigger takes the pipe out of the count.
        Touch(pipe2, truckBed, "exit");
        Frames(1);
        Assert.Equal("50%", Percent);
    }

    [Fact]
    public void MoreObjectsOnTheBedThanAskedStillFinishTheStage()
    {
        // With one object asked for and two on the bed, the percent stays at 100% and the stage
        // still finishes within 260 frames.
        LoadStage4("SteelPipe", 1, new Vector3(12f, 1.25f, -2f), new Vector3(12f, 1.25f, 2f));
        foreach (GameObject pipe in new[] { Obj("SteelPipe1"), Obj("SteelPipe2") })
        {
            Touch(pipe, planeSurface, "stay", false);
            Touch(pipe, truckBed, "stay");
        }
        Frames(260);
        Assert.Equal(true, finished[0]);
        Assert.Equal("100%", Percent);
    }

    [Fact]
    public void BoughBreaksOffTheTreeWhenTheGrappleTouchesItAndCanBeLoaded()
    {
        LoadStage4("tree", 1, new Vector3(6f, 0.25f, 0f));
        GameObject tree = Obj("tree1");
        EngineLoop.BeginSceneLoad();
        // The bough hangs under the tree with no Rigidbody and its GrappleCollision off, loaded in
        // its own scene load.
        GameObject bough = Grabbable("Bough", new Vector3(7f, 1f, 0f), tree, false);
        bough.GetComponent<GrappleCollision>().enabled = false;
        GameObject breakPoint = Box("BreakPoint", bough.transform.position, Vector3.one * 0.5f, "Untagged", true, bough);
        breakPoint.AddComponent<CheckBoughCollision>();
        EngineLoop.EndSceneLoad();
        Frames(1);

        // A finger touching the break point moves the bough under Materials, deactivates the break
        // point and leaves the bough with a Rigidbody (drag 1, angular drag 5). It lies on the
        // ground at y 0.25 after 40 frames.
        Touch(fingers[0], breakPoint, "enter");
        Assert.Same(materials.transform, bough.transform.parent);
        Assert.False(breakPoint.activeSelf);
        Rigidbody body = bough.GetComponent<Rigidbody>();
        Assert.Equal(1f, body.drag);
        Assert.Equal(5f, body.angularDrag);
        Frames(40);
        Assert.Equal(0.25f, bough.transform.position.y, 2);

        Hold(KeyCode.L, 10);
        Grab(bough);
        Release(bough, new Vector3(12f, 3f, 0f));
        Touch(bough, planeSurface, "enter", false);
        Touch(bough, truckBed, "stay");
        Frames(1);
        // One object is asked for, so this single load makes 100%.
        Assert.Equal("100%", Percent);
    }
}
