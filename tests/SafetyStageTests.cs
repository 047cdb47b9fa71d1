using Obi;
using UnityEngine;
using Xunit;
using static SafetyRig;

public class SafetyStageTests : GameTest
{
    [Fact]
    public void Stage1WireStrikeSoundsAlertsLocksAndSolves()
    {
        EngineLoop.BeginSceneLoad();
        Hud();
        Excavator ex = Yumbo(Vector3.zero);
        GameObject bucket = Box("Bucket", new Vector3(0f, 2f, -3f), 1f, false, "ObiCollider");
        bucket.transform.SetParent(ex.transform);
        bucket.AddComponent<ObiCollider>();
        var solver = new GameObject("Solver");
        solver.AddComponent<ObiCollisionEventHandler>();
        GameObject rope = Box("Wire", new Vector3(0f, 5f, -10f), 1f, false, "ElectricalWire");
        rope.transform.SetParent(solver.transform);
        rope.AddComponent<ObiRope>();
        var wire = rope.AddComponent<ElectricalWireCollision>();
        rope.AddComponent<AudioSource>().clip = Clip("buzz", 10f);
        var stage = new GameObject("Stage").AddComponent<SafetySimStage1Control>();
        stage.yumbo = ex.gameObject;
        stage.Arrow = new GameObject("Arrow");
        stage.GoalPoint = new GameObject("Goal");
        stage.GoalPoint.transform.position = new Vector3(0f, 0f, -20f);
        stage.wireScript = wire;
        EngineLoop.EndSceneLoad();

        Frames(1);
        Assert.True(Shows(DynamicTextName.Guide, "safetysim.stage1.guide"));
        Keys(true, KeyCode.R, KeyCode.Y, KeyCode.I);
        Frames(50);
        Assert.True(ex.transform.position.z < -0.5f, "z " + ex.transform.position.z);
        Animator anim = ex.GetComponent<Animator>();
        Assert.Equal(1f, anim.GetCurrentAnimatorStateInfo(anim.GetLayerIndex("BigArm")).normalizedTime);
        Physics.Touch(rope, bucket, false, "enter");
        Frames(1);
        Assert.True(wire.isCollisonWire && rope.GetComponent<ObiRope>().tearable);
        Assert.True(rope.GetComponent<AudioSource>().isPlaying);
        Assert.True(Showing(GUIName.AlertDialog) && Shows(DynamicTextName.Alert, "safetysim.stage1.alert"));
        Vector3 stopped = ex.transform.position;
        Frames(50);
        Assert.Equal(stopped, ex.transform.position);
        Frames(200);
        Assert.True(Showing(GUIName.SolutionBoard) && Shows(DynamicTextName.SolutionContent, "safetysim.stage1.solution"));
        Assert.Equal(1, PlayerPrefs.GetInt("SafetySimStage1"));
    }

    static GameObject Rock(string name, Vector3 pos)
    {
        GameObject rock = Box(name, pos, 1f, true);
        rock.AddComponent<ObiRigidbody>();
        rock.AddComponent<RockControl>();
        var hook = new GameObject(name + "Hook");
        hook.tag = "Target";
        hook.transform.SetParent(rock.transform);
        hook.transform.localPosition = new Vector3(1f, 0f, 0f);
        return rock;
    }

    [Fact]
    public void Stage2RigLiftLoadThenTheSwungLoadFellsTheWorker()
    {
        const float y = 10.29f;
        EngineLoop.BeginSceneLoad();
        Hud();
        Excavator ex = Yumbo(new Vector3(186f, y, -166f));
        var stage = new GameObject("Stage").AddComponent<SafetySim2Control>();
        stage.yumbo = ex.gameObject;
        stage.shovel = Box("Shovel", new Vector3(182f, y + 3f, -172f), 1f, false, "Shovel");
        stage.shovel.transform.SetParent(ex.transform);
        stage.rope = new GameObject("Rope");
        stage.ropeReplace = new GameObject("RopeReplace");
        stage.rope.SetActive(false);
        stage.ropeReplace.SetActive(false);
        stage.arrow = new GameObject("Arrow");
        stage.arrow.transform.position = new Vector3(186f, y + 5f, -166f);
        stage.rock = Rock("Rock", new Vector3(176f, y, -168f));
        stage.rock2 = Rock("Rock2", new Vector3(182f, y, -168f));
        stage.worker = Worker("Worker", new Vector3(170f, y, -170f), typeof(WorkerController), typeof(WorkerCollider));
        stage.checkCollArea = Box("PickArea", new Vector3(0f, y + 2f, 0f), 2f, true);
        stage.checkCollArea.AddComponent<CheckCollisionShovel>();
        stage.workerTarget = new GameObject("WorkerSpot").transform;
        stage.workerTarget.position = new Vector3(172f, y, -180f);
        GameObject bed = Box("TruckBed", new Vector3(160f, y + 2f, -180f), 4f, true, "PlaneSurface");
        EngineLoop.EndSceneLoad();
        GameObject worker = stage.worker;
        var warnings = new System.Collections.Generic.List<string>();
        Application.logMessageReceived += (text, trace, type) => { if (type == LogType.Warning) warnings.Add(text); };

        Frames(1);
        Assert.True(Shows(DynamicTextName.Guide, "safetysim.stage2.guide.PickRockUp"));
        Assert.Equal(new Vector3(176f, y + 2f, -168f), stage.checkCollArea.transform.position);
        Assert.True(stage.rock.GetComponent<ObiRigidbody>().kinematicForParticles);

        // The bucket enters the pick-up area: the worker comes to the rock, rigs it, and the rope shows.
        Physics.Touch(stage.shovel, stage.checkCollArea, true, "enter");
        Frames(1);
        Assert.False(ex.canWorking || stage.arrow.activeSelf);
        Frames(200);
        Assert.True(stage.rope.activeSelf && ex.canWorking);
        Assert.True(Shows(DynamicTextName.Guide, "safetysim.stage2.guide.MoveRockIntoPlaneTruck"));

        // The rock is set on the truck bed; the second load is rigged the same way.
        Physics.Touch(stage.rock, bed, true, "stay");
        Frames(1);
        Assert.False(stage.rope.activeSelf);
        Physics.Touch(stage.shovel, stage.checkCollArea, true, "enter");
        Frames(250);
        Assert.True(stage.ropeReplace.activeSelf);
        Assert.True(Shows(DynamicTextName.Guide, "safetysim.stage2.TurnLeftAndMoveRock"));
        Assert.Equal("Shovel", stage.rock2.tag);

        // The worker walks in to his spot; while the machine swings he follows the load, which strikes him.
        Frames(50);
        Assert.True(Vector3.Distance(new Vector3(180.49f, y, -174.53f), worker.transform.position) < 0.01f);
        Keys(true, KeyCode.W);
        Frames(5);
        Assert.True(Vector3.Distance(stage.shovel.transform.position, worker.transform.position) < 4f);
        Physics.Touch(stage.rock2, worker, true, "enter");
        Frames(1);
        var wc = worker.GetComponent<WorkerController>();
        Assert.True(wc.isFall && worker.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(9.104f, worker.transform.position.y);
        Assert.True(Showing(GUIName.AlertDialog) && Shows(DynamicTextName.Alert, "safetysim.stage6.alert_collision_worker"));
        Assert.False(ex.canWorking);
        Frames(260);
        Assert.True(Showing(GUIName.SolutionBoard) && Shows(DynamicTextName.SolutionContent, "safetysim.stage2.solution"));
        Assert.False(Showing(GUIName.AlertDialog) || worker.activeSelf || stage.rock2.activeSelf || stage.ropeReplace.activeSelf);
        Assert.Empty(warnings);
    }
}
