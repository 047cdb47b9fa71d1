/*
 * Plays the Ver1 stage 3 drum course on a hand-built scene. LoadStage3 places the drum with its
 * hook, the road and last road parts, the cone bar, bar, cones, stop point and set-down area. It
 * wires them into Ver1Stage3Manager and DrumControl and collects every FinishedNotify payload in
 * finished. Collisions are faked with Touch and levers with Keys, and after each the tests run
 * frames and read the guide and alert texts. Those texts are English because the language is set
 * before loading. Drives and Swing press keys briefly and report whether the machine was allowed
 * to move.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static DrumGrappleRig;

public class DrumCourseTests : GameTest
{
    DrumGrappleRig rig;
    Ver1Stage3Manager stage;
    GameObject drum, hook, shovel, road, lastRoad1, lastRoad2, coneBar, bar, cone1, cone2, stopPoint, downArea;
    GameObject goal, finishGoal, rope, arrow, arrow2, condition, checkDrumDown;
    readonly List<object> finished = new List<object>();

    /// <summary>
    /// Floor height; drum heights in the tests are offsets above it.
    /// </summary>
    const float Ground = -47.5f;

    // The drum course as the Ver1 stage 3 scene holds it, at the positions the steps use.
    Ver1Stage3Manager LoadStage3()
    {
        MenuManager.Instance.SetLangguage(SystemLanguage.English);
        EngineLoop.BeginSceneLoad();
        rig = new DrumGrappleRig(new Vector3(150f, Ground + 1f, -15f), Ground);
        GameObject yumbo = rig.ex.gameObject;
        shovel = Box("Bucket", new Vector3(151f, Ground + 2f, -19f), Vector3.one, "Shovel", false, yumbo);
        arrow2 = Part(yumbo, "Arrow2", new Vector3(0f, 3f, -6f));
        // The drum starts 1.5 above the floor, the hanging height that raises no height alert.
        drum = Box("Drum", new Vector3(151.79f, Ground + 1.5f, -20f), Vector3.one);
        drum.AddComponent<Rigidbody>().isKinematic = true;
        var drumControl = drum.AddComponent<DrumControl>();
        // The hook rides on the drum, and touching the shovel box to it is what hooks the drum in
        // step 3.
        hook = Box("Hook", drum.transform.position + Vector3.up * 0.6f, Vector3.one * 0.2f, "Untagged", true, drum);
        hook.AddComponent<Step2CollisionShovel>().drum = drum;
        road = Box("Road", new Vector3(151f, Ground, -30f), new Vector3(10f, 1f, 30f), "RoadDrum", true);
        var lastRoad = new GameObject("CheckDrumRoadArea");
        lastRoad1 = Box("LastRoad1", new Vector3(153f, Ground, -34f), new Vector3(4f, 1f, 2f), "LastRoadDrum", true, lastRoad);
        lastRoad2 = Box("LastRoad2", new Vector3(153f, Ground, -36f), new Vector3(4f, 1f, 2f), "LastRoadDrum", true, lastRoad);
        coneBar = Box("CheckConeBar", new Vector3(151f, Ground, -26f), new Vector3(6f, 4f, 1f), "CheckConeBar", true);
        bar = Box("Bar", new Vector3(151f, Ground + 3f, -26f), new Vector3(6f, 0.2f, 0.2f), "Bar");
        var roadPart2 = new GameObject("RoadPart2");
        cone1 = Box("Cone1", new Vector3(149f, Ground + 0.4f, -30f), Vector3.one * 0.8f, "Traffic Cone", false, roadPart2);
        cone2 = Box("Cone2", new Vector3(153f, Ground + 0.4f, -30f), Vector3.one * 0.8f, "Traffic Cone", false, roadPart2);
        stopPoint = Box("StopPoint", new Vector3(151.79f, Ground + 1f, -23.45f), new Vector3(4f, 4f, 4f), "Ver1Stage3Step1StopPoint", true);
        // The set-down area shares the stop point's x and z, and the drum reaches it in step 1.
        downArea = Box("DrumDownArea", new Vector3(151.79f, Ground + 0.5f, -23.45f), Vector3.one * 2f, "Respawn", true);
        goal = Box("GoalPoint", Vector3.zero, Vector3.one, "Target", true);
        finishGoal = Box("FinishGoalPoint", Vector3.zero, Vector3.one, "Target", true);
        rope = new GameObject("Rope");
        arrow = new GameObject("Arrow");
        var startArrow = new GameObject("StartPointArrow");
        condition = new GameObject("Condition");
        checkDrumDown = new GameObject("CheckDrumDown");
        GameObject bucket = Box("BucketCollider", Vector3.zero, Vector3.one);
        bucket.GetComponent<BoxCollider>().enabled = false;
        var colliderBucket = new GameObject("ColliderBucket");
        // These start inactive, and the stage turns on the goal and rope itself when it starts.
        foreach (GameObject off in new[] { goal, finishGoal, rope, arrow, startArrow, condition, colliderBucket }) off.SetActive(false);

        stage = new GameObject("Stage3Manager").AddComponent<Ver1Stage3Manager>();
        stage.yumbo = yumbo;
        stage.drum = drum;
        stage.goalPoint = goal;
        stage.finishGoalPoint = finishGoal;
        stage.rope = rope;
        stage.bucket = bucket;
        stage.colliderBucket = colliderBucket;
        stage.arrow = arrow;
        stage.arrow2 = arrow2;
        stage.line019 = shovel;
        stage.startPointArrow = startArrow;
        stage.condition = condition;
        stage.RoadPart2 = roadPart2.transform;
        drumControl.stage3Manager = stage;
        drumControl.checkDrumRoadArea = lastRoad;
        yumbo.AddComponent<YumboStage3>();
        EngineLoop.EndSceneLoad();
        // The listener is registered after the load ends and appends each notification's payload,
        // so finished holds true for a pass and false for a failure.
        new GameObject("FinishDialog").AddComponent<Listener>().RegisterListener(EventID.FinishedNotify, finished.Add);
        Frames(1);
        return stage;
    }

    class Listener : MonoBehaviour { }

    Vector3 YumboAt { get { return rig.ex.transform.position; } }
    string Guide { get { return rig.Text(DynamicTextName.Guide); } }
    /// <summary>
    /// Null when the alert object is hidden, so Assert.Null means no alert shows.
    /// </summary>
    string Alert { get { return rig.alert.gameObject.activeSelf ? rig.Text(DynamicTextName.Alert) : null; } }

    static void AssertAt(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + " got " + actual);
    }

    void SetDrumHeight(float aboveGround)
    {
        Vector3 p = drum.transform.position;
        drum.transform.position = new Vector3(p.x, Ground + aboveGround, p.z);
    }

    // Drives forward with both levers for n frames and says whether the machine moved.
    bool Drives(int n = 5)
    {
        Vector3 before = YumboAt;
        Keys(true, KeyCode.R, KeyCode.Y);
        Frames(n);
        Keys(false, KeyCode.R, KeyCode.Y);
        // A move of more than 0.01 units counts as driving, while a locked machine stays put.
        return (YumboAt - before).magnitude > 0.01f;
    }

    // Steps 1 to 3 done the shortest way: drum set down on the start point, machine at the stop point, drum hooked.
    void ToCarryStep()
    {
        // Road contact comes first so that the drum is on the course before the goal and hook
        // touches.
        Touch(drum, road, "stay");
        Touch(drum, goal, "enter");
        Frames(1);
        Touch(rig.ex.gameObject, goal, "enter");
        Frames(1);
        Touch(shovel, hook, "enter");
        Frames(1);
        Assert.Equal("Carry the drum through the cones to the point.", Guide);
    }

    [Fact]
    public void DrumIsSetDownAtTheStartHookedUpAndCarriedThroughTheConesToTheGoal()
    {
        LoadStage3();
        Assert.Equal("Go to the start point.", Guide);
        Assert.True(goal.activeSelf && rope.activeSelf);
        Assert.False(stage.colliderBucket.activeSelf || stage.bucket.GetComponent<BoxCollider>().enabled);
        // The first goal is the start point, 0.451 above the floor at the stop point's x and z.
        AssertAt(new Vector3(151.79f, -47.049f, -23.45f), goal.transform.position);

        // Step 1: drive along the road with the drum hanging at a good height, stop at the start point, set it down.
        Touch(drum, road, "stay");
        // With the drum on the road at 1.5, driving is allowed and no alert shows.
        Assert.True(Drives());
        Assert.Null(Alert);
        Touch(drum, stopPoint, "stay");
        Frames(1);
        Assert.False(Drives());
        Assert.Equal("Put the drum down before driving.", Alert);
        // 30 frames after the stop, the bucket colliders switch on.
        Frames(30);
        Assert.True(stage.colliderBucket.activeSelf && stage.bucket.GetComponent<BoxCollider>().enabled);
        Touch(drum, downArea, "enter");
        Frames(1);
        Assert.Equal("Put the drum down.", Guide);
        Touch(drum, goal, "enter");
        Frames(1);

        // Step 2: the drum stays on the start point, the machine goes to the stop point.
        Assert.Equal("Go to the stop point.", Guide);
        Assert.False(rope.activeSelf || checkDrumDown.activeSelf);
        Assert.Null(Alert);
        // The drum now rests 1.331 above the floor, and the goal has moved 9.29 further along -z
        // for the machine.
        AssertAt(new Vector3(151.79f, -46.169f, -23.45f), drum.transform.position);
        AssertAt(new Vector3(149.62f, -46.749f, -32.74f), goal.transform.position);
        Assert.True(Drives());
        Touch(rig.ex.gameObject, goal, "enter");
        Frames(1);

        // Step 3: driving is locked; an arrow flies from the bucket toward the drum until the bucket hooks it.
        Assert.Equal("Follow the arrow.", Guide);
        Assert.True(arrow.activeSelf && condition.activeSelf);
        Assert.False(goal.activeSelf);
        Assert.False(Drives());
        // Distance from the arrow to the drum, taken to show the arrow closing in over the next
        // frames.
        float gap = (arrow.transform.position - drum.transform.position).magnitude;
        Frames(3);
        Assert.True((arrow.transform.position - drum.transform.position).magnitude < gap);
        Touch(shovel, hook, "enter");
        Frames(1);

        // Step 4: the drum hangs from the rope again; it knocks a cone and the bar on its way over the last road parts.
        Assert.Equal("Carry the drum through the cones to the point.", Guide);
        Assert.True(rope.activeSelf && finishGoal.activeSelf);
        Assert.False(arrow.activeSelf || condition.activeSelf);
        // The finish goal sits past both last road parts, 0.53 above the floor.
        AssertAt(new Vector3(153.08f, -46.97f, -38.21f), finishGoal.transform.position);
        Assert.False(Drives());
        Touch(drum, cone1, "enter", false);
        Touch(drum, bar, "enter", false);
        Touch(drum, lastRoad1, "enter");
        Touch(drum, lastRoad2, "enter");
        Frames(1);
        // Crossing both last road parts alone does not finish the stage.
        Assert.Empty(finished);
        Touch(drum, finishGoal, "enter");
        Frames(1);

        // One notification arrives with payload true, and the knocked cone and bar each count 1.
        Assert.Equal(new object[] { true }, finished);
        Assert.Equal("Training complete!", Guide);
        Assert.Equal("Drum hits on the cones", rig.Text(DynamicTextName.NumberCollisonTitle));
        Assert.Equal("1", rig.Text(DynamicTextName.NumberCollision));
        Assert.Equal("Drum hits on the bar", rig.Text(DynamicTextName.NumberDropTitle));
        Assert.Equal("1", rig.Text(DynamicTextName.NumberDrop));
        // On completion the animator is frozen and the machine can no longer work.
        Assert.Equal(0f, rig.anim.speed);
        Assert.False(rope.activeSelf || finishGoal.activeSelf);
        Assert.False(rig.ex.canWorking);
        // Further frames send no second notification.
        Frames(5);
        Assert.Single(finished);
    }

    // Swinging right for a frame: the swing layer's speed, 0 when the swing is locked.
    float Swing()
    {
        Keys(true, KeyCode.W);
        Frames(1);
        Keys(false, KeyCode.W);
        return rig.anim.GetFloat("RotateSpeed");
    }

    [Fact]
    public void DrumHeightRoadAndBarAlertsLockAndFreeTheMachine()
    {
        LoadStage3();
        // Before any road contact the drum counts as off the course, and driving is locked.
        Assert.Equal("The drum is outside the course. Check its position.", Alert);
        Assert.False(Drives());
        Touch(drum, road, "stay");
        Frames(1);
        Assert.Null(Alert);
        Assert.True(Drives());
        Assert.NotEqual(0f, Swing());

        // Heights of 2.5 and 1 above the floor are outside the allowed hanging height, and each
        // locks both driving and swinging until 1.5 is back.
        SetDrumHeight(2.5f);
        Frames(1);
        Assert.Equal("The drum is too high. Lower it.", Alert);
        Assert.False(Drives());
        Assert.Equal(0f, Swing());
        SetDrumHeight(1f);
        Frames(1);
        Assert.Equal("The drum is too low. Raise it.", Alert);
        Assert.False(Drives());
        Assert.Equal(0f, Swing());
        SetDrumHeight(1.5f);
        Frames(1);
        Assert.Null(Alert);
        Assert.NotEqual(0f, Swing());

        // Near the bar the drum must hang high: then the machine may drive; lower it warns but still drives.
        Touch(drum, coneBar, "enter");
        Frames(1);
        Assert.Equal("Lift the drum higher.", Alert);
        Assert.True(Drives());
        SetDrumHeight(2.5f);
        Frames(1);
        Assert.Null(Alert);
        Assert.True(Drives());
        // Leaving the bar area makes 2.5 too high again.
        Touch(drum, coneBar, "exit");
        Frames(1);
        Assert.Equal("The drum is too high. Lower it.", Alert);
        Assert.False(stage.isNearBar);
    }

    [Fact]
    public void DrumOffTheRoadTooLongOrSetDownEarlyIsPutBackAndPickedUpAgain()
    {
        LoadStage3();
        ToCarryStep();
        Touch(drum, lastRoad1, "enter");
        // The cone's local pose is kept so that the reset can be checked against it.
        Vector3 coneAt = cone1.transform.localPosition;
        cone1.transform.localPosition += new Vector3(0.5f, -0.3f, 1f);
        cone1.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
        // The drum is moved off the road, and the road contact is ended by exit.
        drum.transform.position = new Vector3(160f, Ground + 1.5f, -30f);
        Touch(drum, road, "exit");
        Frames(1);
        Assert.Equal("The drum is outside the course. Check its position.", Alert);
        // The harsher alert comes between 246 and 256 frames after the drum left the road, and the
        // machine stops working.
        Frames(245);
        Assert.Equal("The drum is outside the course. Check its position.", Alert);
        Frames(10);
        Assert.Equal("The drum stayed outside the course too long. Pick it up again.", Alert);
        Assert.False(rig.ex.canWorking);
        // Through 140 more frames nothing is put back yet, and the reset lands within the next 10.
        Frames(140);
        AssertAt(new Vector3(160f, Ground + 1.5f, -30f), drum.transform.position);

        // 3 s later the cones stand again, the drum lies on the start point and the pick-up step restarts.
        Frames(10);
        Assert.Null(Alert);
        Assert.True(rig.ex.canWorking);
        Assert.Equal(coneAt, cone1.transform.localPosition);
        Assert.Equal(Vector3.zero, cone1.transform.localEulerAngles);
        // The drum is back at its set-down place on the start point, 1.331 above the floor and
        // unhooked.
        AssertAt(new Vector3(151.79f, -46.169f, -23.45f), drum.transform.position);
        Assert.False(rope.activeSelf);
        Assert.Equal("Follow the arrow.", Guide);

        // The last road parts passed before the reset are forgotten: setting the drum down on the goal after only
        // the second one asks to pick it up again.
        Touch(shovel, hook, "enter");
        Touch(drum, road, "stay");
        Frames(1);
        Assert.Equal("Carry the drum through the cones to the point.", Guide);
        Touch(drum, lastRoad2, "enter");
        Frames(1);
        Touch(drum, finishGoal, "enter");
        Frames(1);
        Assert.Equal("Pick the drum up again.", Alert);
        Assert.Empty(finished);
        // 151 frames later the pick-up step restarts and the alert clears.
        Frames(151);
        Assert.Equal("Follow the arrow.", Guide);
        Assert.Null(Alert);
    }

    [Fact]
    public void TippingOverEndsTheStageAsFailedAfterThreeSeconds()
    {
        LoadStage3();
        Touch(drum, cone1, "enter", false);
        // Rolling the machine 90 degrees about z counts as tipped over.
        rig.ex.transform.eulerAngles = new Vector3(0f, 0f, 90f);
        Frames(1);
        Assert.Equal("The excavator has tipped over!", Guide);
        Assert.False(rig.ex.canWorking);
        // The cone touched before the tip is still counted.
        Assert.Equal("1", rig.Text(DynamicTextName.NumberCollision));
        // The failure notification comes between 149 and 152 frames after the tip, with payload
        // false.
        Frames(148);
        Assert.Empty(finished);
        Frames(3);
        Assert.Equal(false, finished[0]);
    }
}
