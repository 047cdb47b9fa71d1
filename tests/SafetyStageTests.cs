/*
 * These tests play the safety stages end to end. Each test builds a stage with SafetyRig between
 * BeginSceneLoad and EndSceneLoad. It wires the stage controller either through public fields or
 * by name through Inspector.Set. It then drives the stage with frames, held keys and contacts made
 * with Physics.Touch. The asserts follow the guide text, the alert dialog, the solution board,
 * fades and positions. Many checks pair a frame count on which something must not yet have
 * happened with a few more frames on which it must have happened, which pins down when each timed
 * step occurs.
 */
using Obi;
using SafetySim3;
using SafetySim4;
using UnityEngine;
using UnityEngine.UI;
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
        // The bucket is parented to the machine so that it moves with it, and it is tagged
        // ObiCollider so that the wire's collision handler recognises it.
        GameObject bucket = Box("Bucket", new Vector3(0f, 2f, -3f), 1f, false, "ObiCollider");
        bucket.transform.SetParent(ex.transform);
        bucket.AddComponent<ObiCollider>();
        GameObject solver = Go("Solver");
        solver.AddComponent<ObiCollisionEventHandler>();
        GameObject rope = Box("Wire", new Vector3(0f, 5f, -10f), 1f, false, "ElectricalWire");
        rope.transform.SetParent(solver.transform);
        rope.AddComponent<ObiRope>();
        var wire = rope.AddComponent<ElectricalWireCollision>();
        rope.AddComponent<AudioSource>().clip = Clip("buzz", 10f);
        var stage = Go("Stage").AddComponent<SafetySimStage1Control>();
        stage.yumbo = ex.gameObject;
        stage.Arrow = Go("Arrow");
        stage.GoalPoint = Go("Goal", new Vector3(0f, 0f, -20f));
        stage.wireScript = wire;
        EngineLoop.EndSceneLoad();

        Frames(1);
        Assert.True(Shows(DynamicTextName.Guide, "safetysim.stage1.guide"));
        Keys(true, KeyCode.R, KeyCode.Y, KeyCode.I);
        Frames(50);
        Assert.True(ex.transform.position.z < -0.5f, "z " + ex.transform.position.z);
        Animator anim = ex.GetComponent<Animator>();
        Assert.Equal(1f, anim.GetCurrentAnimatorStateInfo(anim.GetLayerIndex("BigArm")).normalizedTime);
        // This simulates the bucket entering contact with the wire. One frame later the wire must
        // count as struck, become tearable and play its 10-second buzz.
        Physics.Touch(rope, bucket, false, "enter");
        Frames(1);
        Assert.True(wire.isCollisonWire && rope.GetComponent<ObiRope>().tearable && rope.GetComponent<AudioSource>().isPlaying);
        Assert.True(Alerted("safetysim.stage1.alert"));
        // The keys are still held, so an unchanged position over the next 50 frames shows that the
        // alert has locked the machine.
        Vector3 stopped = ex.transform.position;
        Frames(50);
        Assert.Equal(stopped, ex.transform.position);
        // After 200 more frames the solution shows and the stage records itself as done by storing
        // 1 under its key.
        Frames(200);
        Assert.True(Solved("safetysim.stage1.solution"));
        Assert.Equal(1, PlayerPrefs.GetInt("SafetySimStage1"));
    }

    /// <summary>
    /// Builds a trigger rock with an Obi body and a RockControl. A child one unit to its right is
    /// tagged Target, as a lifting hook.
    /// </summary>
    static GameObject Rock(string name, Vector3 pos)
    {
        GameObject rock = Box(name, pos, 1f, true);
        rock.AddComponent<ObiRigidbody>();
        rock.AddComponent<RockControl>();
        Go(name + "Hook", Vector3.right, true, rock).tag = "Target";
        return rock;
    }

    [Fact]
    public void Stage2RigLiftLoadThenTheSwungLoadFellsTheWorker()
    {
        // This is the shared ground height. The fallen worker's height at 265 is measured from it.
        const float y = 10.29f;
        EngineLoop.BeginSceneLoad();
        Hud();
        Excavator ex = Yumbo(new Vector3(186f, y, -166f));
        var stage = Go("Stage").AddComponent<SafetySim2Control>();
        stage.yumbo = ex.gameObject;
        stage.shovel = Box("Shovel", new Vector3(182f, y + 3f, -172f), 1f, false, "Shovel");
        stage.shovel.transform.SetParent(ex.transform);
        stage.rope = Go("Rope", default, false);
        stage.ropeReplace = Go("RopeReplace", default, false);
        stage.arrow = Go("Arrow", new Vector3(186f, y + 5f, -166f));
        stage.rock = Rock("Rock", new Vector3(176f, y, -168f));
        stage.rock2 = Rock("Rock2", new Vector3(182f, y, -168f));
        stage.worker = Worker("Worker", new Vector3(170f, y, -170f), typeof(WorkerController), typeof(WorkerCollider));
        // The pick-up area starts at the origin. The assert at 239 shows that the stage moves it
        // to 2 units above the first rock, at (176, y + 2, -168).
        stage.checkCollArea = Box("PickArea", new Vector3(0f, y + 2f, 0f), 2f, true);
        stage.checkCollArea.AddComponent<CheckCollisionShovel>();
        stage.workerTarget = Go("WorkerSpot", new Vector3(172f, y, -180f)).transform;
        GameObject bed = Box("TruckBed", new Vector3(160f, y + 2f, -180f), 4f, true, "PlaneSurface");
        EngineLoop.EndSceneLoad();
        GameObject worker = stage.worker;
        var warnings = new System.Collections.Generic.List<string>();
        // Warnings logged at any point in the run are collected here and must be empty at the end.
        Application.logMessageReceived += (text, trace, type) => { if (type == LogType.Warning) warnings.Add(text); };

        Frames(1);
        Assert.True(Shows(DynamicTextName.Guide, "safetysim.stage2.guide.PickRockUp") && stage.rock.GetComponent<ObiRigidbody>().kinematicForParticles);
        Assert.Equal(new Vector3(176f, y + 2f, -168f), stage.checkCollArea.transform.position);

        // The bucket enters the pick-up area: the worker comes to the rock, rigs it, and the rope shows.
        Physics.Touch(stage.shovel, stage.checkCollArea, true, "enter");
        // While the worker comes to rig the rock, the machine must be locked and the arrow hidden.
        // Within 200 frames the rope shows and control returns.
        Frames(1);
        Assert.False(ex.canWorking || stage.arrow.activeSelf);
        Frames(200);
        Assert.True(stage.rope.activeSelf && ex.canWorking && Shows(DynamicTextName.Guide, "safetysim.stage2.guide.MoveRockIntoPlaneTruck"));

        // The rock is set on the truck bed; the second load is rigged the same way.
        Physics.Touch(stage.rock, bed, true, "stay");
        // Setting the rock on the bed hides the rope at once. The second pick-up then takes 250
        // frames to rig, retags rock2 as Shovel and shows the replacement rope.
        Frames(1);
        Assert.False(stage.rope.activeSelf);
        Physics.Touch(stage.shovel, stage.checkCollArea, true, "enter");
        Frames(250);
        Assert.True(stage.ropeReplace.activeSelf && stage.rock2.tag == "Shovel" && Shows(DynamicTextName.Guide, "safetysim.stage2.TurnLeftAndMoveRock"));

        // The worker walks in to his spot; while the machine swings he follows the load, which strikes him.
        Frames(50);
        // This is the point where the worker must stand 50 frames later, checked with Near's
        // tolerance of 0.01.
        Assert.True(Near(new Vector3(180.49f, y, -174.53f), worker.transform.position));
        Keys(true, KeyCode.W);
        Frames(5);
        // Five frames of swinging with W must bring the load within 4 units of the worker, who
        // follows it.
        Assert.True(Vector3.Distance(stage.shovel.transform.position, worker.transform.position) < 4f);
        Physics.Touch(stage.rock2, worker, true, "enter");
        Frames(1);
        Assert.True(worker.GetComponent<WorkerController>().isFall && worker.GetComponent<AudioSource>().isPlaying);
        // The fall lowers the worker from y 10.29 to 9.104, a drop of 1.186.
        Assert.Equal(9.104f, worker.transform.position.y);
        Assert.True(Alerted(WorkerHit) && !ex.canWorking);
        // Within 260 frames the alert gives way to the solution, and the worker, the second rock
        // and its rope are all switched off.
        Frames(260);
        Assert.True(Solved("safetysim.stage2.solution"));
        Assert.False(Showing(GUIName.AlertDialog) || worker.activeSelf || stage.rock2.activeSelf || stage.ropeReplace.activeSelf);
        Assert.Empty(warnings);
    }

    static Image FadeImage()
    {
        // The image starts disabled, so the first time it is enabled marks the start of the fade.
        var image = Go("Fade").AddComponent<Image>();
        image.enabled = false;
        return image;
    }

    [Fact]
    public void Stage3SandBagSlidesTheMachineToTheEdgeThenFadesRestoresAndSolves()
    {
        EngineLoop.BeginSceneLoad();
        Hud();
        Excavator ex = Yumbo(new Vector3(-20f, 0f, 0f));
        GameObject shovel = Box("Shovel", new Vector3(-20f, 1f, -4f), 1f, true, "Target");
        shovel.transform.SetParent(ex.transform);
        var stage = Go("Stage").AddComponent<Safety3Control>();
        stage.yumbo = ex.gameObject;
        stage.rope = Go("Rope", default, false);
        stage.sandBagScript = Box("SandBag", new Vector3(-20f, 0f, -6f), 1f, true).AddComponent<CheckColliderSandBag>();
        Image fade = FadeImage();
        // The fade image and colour are set by name through Inspector.Set. The check at 311 relies
        // on the white colour, which has r equal to 1.
        Inspector.Set(stage, "m_FadeImage", fade);
        Inspector.Set(stage, "m_FadeColor", Color.white);
        EngineLoop.EndSceneLoad();

        Frames(1);
        Assert.True(Shows(DynamicTextName.Guide, "safetysim.stage3.guide") && !stage.rope.activeSelf);
        // Holding R and Y for 20 frames only shows the rope. The machine must stay at x -20.
        Keys(true, KeyCode.R, KeyCode.Y);
        Frames(20);
        Assert.True(stage.rope.activeSelf && ex.transform.position.x == -20f);

        // The bucket touching the sandbag starts the slide. After 100 frames the machine is near x
        // -22, and it keeps sliding to -26.5 or beyond by the time the rope hides.
        Physics.Touch(shovel, stage.sandBagScript.gameObject, true, "enter");
        Frames(100);
        Assert.InRange(ex.transform.position.x, -22.1f, -21.9f);
        Assert.True(Until(() => !stage.rope.activeSelf, 300));
        Assert.True(ex.transform.position.x <= -26.5f && !ex.canWorking && Shows(DynamicTextName.Guide, "message.YumboFalling"));
        // No fade for 190 frames, then a nearly opaque white fade within 125 more. The board must
        // still be hidden 100 frames after that.
        Frames(190);
        Assert.False(fade.enabled);
        Frames(125);
        Assert.True(fade.enabled && fade.color.a > 0.9f && fade.color.r == 1f);
        Frames(100);
        Assert.False(Showing(GUIName.SolutionBoard));
        // Within the next 20 frames the board opens, the fade is almost gone and the machine is
        // back at its start.
        Assert.True(Until(() => Showing(GUIName.SolutionBoard), 20) && Solved("safetysim.stage3.solution") && fade.color.a < 0.05f);
        Assert.Equal(new Vector3(-20f, 0f, 0f), ex.transform.position);
    }

    [Fact]
    public void Stage4ForwardThenReverseIntoTheSittingWorker()
    {
        EngineLoop.BeginSceneLoad();
        Hud();
        // At yaw 180 the machine faces +z. F and H at first leave it at -176, while R and Y drive
        // it forward past -175.
        Excavator ex = Yumbo(new Vector3(0f, 0f, -176f), 180f);
        ex.gameObject.AddComponent<YumboColliderScript>();
        GameObject worker = Worker("Worker", new Vector3(6f, 0f, -176f), typeof(WorkerController));
        // The worker is retagged Instructor after Worker sets Worker.
        worker.tag = "Instructor";
        var stage = Go("Stage").AddComponent<SafetyScene4Control>();
        stage.yumbo = ex.gameObject;
        stage.worker = worker;
        stage.workerTarget = Go("Spot", new Vector3(0f, 0f, -186f)).transform;
        EngineLoop.EndSceneLoad();

        Frames(1);
        Assert.True(Shows(DynamicTextName.Guide, "safetysim.stage4.GoStraight"));
        Keys(true, KeyCode.F, KeyCode.H);
        Frames(20);
        Assert.Equal(-176f, ex.transform.position.z);
        Keys(false, KeyCode.F, KeyCode.H);
        Keys(true, KeyCode.R, KeyCode.Y);
        Assert.True(Until(() => ex.transform.position.z > -175f, 200));
        // A rotation that differs from the start pose shows that going forward without the board
        // makes the machine shake.
        Assert.NotEqual(Quaternion.Euler(0f, 180f, 0f), ex.transform.rotation);
        Keys(false, KeyCode.R, KeyCode.Y);

        // Reversing: the worker goes behind the machine and sits down to work; with the glass board up there is no shaking.
        Frames(1);
        Assert.True(Shows(DynamicTextName.Guide, "safetysim.stage4.GoBack"));
        // The worker must sit down to work within 200 frames. Raising the glass board after that
        // is what stops the shaking in the reverse checked at 353.
        Assert.True(Until(() => worker.GetComponent<Animator>().GetBool("IsSitWorking"), 200));
        LargeBoardControl.Instance.OnShow();
        Quaternion pose = ex.transform.rotation;
        float z = ex.transform.position.z;
        Keys(true, KeyCode.F, KeyCode.H);
        Frames(20);
        // Reversing for 20 frames must lower z by more than 0.2 while leaving the rotation exactly
        // as it was.
        Assert.True(ex.transform.position.z < z - 0.2f && ex.transform.rotation == pose);

        Physics.Touch(ex.gameObject, worker, true, "enter");
        Frames(1);
        // The hit worker plays his scream and drops from y 0 to -0.9.
        Assert.True(worker.GetComponent<WorkerController>().isFall && worker.GetComponent<AudioSource>().isPlaying && worker.transform.position.y == -0.9f);
        Assert.True(Alerted(WorkerHit));
        z = ex.transform.position.z;
        // The machine stays frozen and the board stays hidden for 240 frames. Ten more frames must
        // bring the solution, so it opens between frame 241 and frame 250.
        Frames(240);
        Assert.False(Showing(GUIName.SolutionBoard) || ex.transform.position.z != z);
        Frames(10);
        Assert.True(Solved("safetysim.stage4.solution"));
    }

    [Fact]
    public void Stage5TheBoardGivesWayTheMachineTipsThenFadeResetAndSolution()
    {
        EngineLoop.BeginSceneLoad();
        Hud();
        Excavator ex = Yumbo(new Vector3(130f, 30f, -140f));
        // A child box named Tank Thread touches the goal trigger at 390. That contact swaps the
        // intact board for the broken one.
        GameObject thread = Box("Tank Thread", new Vector3(130f, 30f, -141f), 1f);
        thread.transform.SetParent(ex.transform);
        var stage = Go("Stage").AddComponent<Safety5Controller>();
        stage.Yumbo = ex.gameObject;
        stage.exScript = ex;
        stage.broadDrop = Go("Board");
        stage.broadFake = Go("BrokenBoard", default, false);
        stage.checkGotoScript = Box("Goal", new Vector3(130f, 30f, -150f), 2f, true).AddComponent<CheckGotoGoal>();
        Image fade = FadeImage();
        Inspector.Set(stage, "m_FadeImage", fade);
        Inspector.Set(stage, "m_FadeColor", Color.black);
        EngineLoop.EndSceneLoad();

        Frames(1);
        Assert.True(Shows(DynamicTextName.Guide, "ver2.stage1.message.goto_forward"));
        Keys(true, KeyCode.R, KeyCode.Y);
        Frames(50);
        Assert.True(ex.transform.position.z < -140.5f);
        Physics.Touch(thread, stage.checkGotoScript.gameObject, true, "enter");
        Frames(1);
        Assert.True(stage.broadFake.activeSelf && !stage.broadDrop.activeSelf);

        // Over the broken board the machine tips, as the physics would turn it; it can no longer be driven.
        ex.transform.rotation = Quaternion.Euler(0f, 0f, 80f);
        Vector3 tipped = ex.transform.position;
        Frames(1);
        Assert.True(Shows(DynamicTextName.Guide, "message.YumboFalling"));
        // For 95 frames the tipped machine must not move and no fade may start. Within 120 more
        // frames the black fade is nearly opaque.
        Frames(95);
        Assert.Equal(tipped, ex.transform.position);
        Assert.False(fade.enabled);
        Frames(120);
        Assert.True(fade.enabled && fade.color.a > 0.9f);
        Assert.False(Showing(GUIName.SolutionBoard));
        Assert.True(Until(() => Showing(GUIName.SolutionBoard), 20));
        // Once the board shows, the machine must be reset to this exact point and rotation, not to
        // where it started. The fade clears within 110 frames after that.
        Assert.True(ex.transform.position == new Vector3(138.11f, 30.33f, -149.14f) && ex.transform.rotation == Quaternion.identity);
        Assert.True(Solved("safetysim.stage5.solution"));
        Frames(110);
        Assert.True(fade.color.a < 0.05f);
    }

    /// <summary>A worker who walks from where he stands to the given point while the stage lets him move.</summary>
    static GameObject RouteWorker(Vector3 from, Vector3 to)
    {
        GameObject worker = Worker("Worker", from, typeof(WorkerSetMove));
        // A single route end gives the worker one straight leg to walk.
        worker.GetComponent<WorkerSetMove>().targets = new System.Collections.Generic.List<Transform> { Go("RouteEnd", to).transform };
        return worker;
    }

    /// <summary>
    /// Each row gives the controller, the stage number used in its text keys, and the delay in
    /// seconds from the hit to the solution.
    /// </summary>
    [Theory]
    [InlineData(typeof(Safety6Controller), 6, 5f)]
    [InlineData(typeof(Safety7Controller), 7, 3f)]
    [InlineData(typeof(Safety8Controller), 8, 3f)]
    public void Stages6To8LoadTheTruckWhileTheWorkerMovesWithTheSwingAndTheHitWorkerFalls(System.Type controller, int n, float delay)
    {
        EngineLoop.BeginSceneLoad();
        Hud();
        Excavator ex = Yumbo(Vector3.zero);
        ex.gameObject.AddComponent<YumboColliderScript>();
        GameObject bucket = Box("Bucket", new Vector3(0f, 2f, -5f), 1f);
        bucket.transform.SetParent(ex.transform);
        var soil = bucket.AddComponent<BucketShaveSoil>();
        soil.bucketSoil = Go("Soil", Vector3.zero, true, bucket);
        soil.fallSoilParticle = Go("FallSoil", Vector3.zero, true, bucket);
        soil.fallSoilPoint = Go("FallPoint", Vector3.zero, true, bucket);
        soil.bucketPoint1 = Go("Hinge", Vector3.zero, true, bucket);
        // The lip starts 1 unit in front of the hinge at the same height. Raising it at 473 tilts
        // the bucket open.
        soil.bucketPoint2 = Go("Lip", new Vector3(0f, 0f, 1f), true, bucket);
        GameObject truck = Go("Truck");
        var truckControl = truck.AddComponent<TruckControl>();
        truckControl.soilEffect = Go("SoilEffect", Vector3.zero, true, truck);
        truckControl.soilEffect.AddComponent<ParticleSystem>();
        truckControl.soilEffect.SetActive(false);
        GameObject worker = RouteWorker(new Vector3(4f, 0f, -4f), new Vector3(4f, 0f, -20f));
        // The three controllers are wired the same way through Inspector.Set, by field name, so
        // one setup serves every row.
        var stage = (MonoBehaviour)Go("Stage").AddComponent(controller);
        Inspector.Set(stage, "yumbo", ex.gameObject);
        Inspector.Set(stage, "bucket", bucket);
        Inspector.Set(stage, "dirtPile", Box("DirtPile", new Vector3(-6f, 0f, -6f), 2f));
        Inspector.Set(stage, "truck", truck);
        Inspector.Set(stage, "dumperColliderGO", Box("Dumper", new Vector3(0f, 2f, -5f), 3f, true));
        Inspector.Set(stage, "worker", worker);
        EngineLoop.EndSceneLoad();

        Frames(1);
        Assert.True(Shows(DynamicTextName.Guide, "safetysim.stage" + n + ".guide"));
        // Driving keys for 20 frames must move neither the machine nor the worker.
        Keys(true, KeyCode.R, KeyCode.Y);
        Frames(20);
        Assert.Equal(Vector3.zero, ex.transform.position);
        Assert.Equal(new Vector3(4f, 0f, -4f), worker.transform.position);
        Keys(false, KeyCode.R, KeyCode.Y);

        // The worker walks only while the machine swings.
        Keys(true, KeyCode.W);
        Frames(20);
        Keys(false, KeyCode.W);
        Frames(1);
        // After 20 frames of swinging the worker is past z -5, and 20 idle frames later he has not
        // moved.
        float z = worker.transform.position.z;
        Assert.True(z < -5f);
        Frames(20);
        Assert.Equal(z, worker.transform.position.z);

        // The loaded bucket opens over the truck bed: soil pours onto the truck (stage 8 also ends the digging).
        soil.isDigging = true;
        soil.bucketPoint2.transform.localPosition = new Vector3(0f, 0.5f, 1f);
        Frames(2);
        Assert.True(truckControl.soilEffect.activeSelf && truckControl.soilEffect.GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(n != 8, soil.isDigging);

        // The swing strikes the walking worker: he stays down, whatever the machine does.
        Keys(true, KeyCode.W);
        Frames(5);
        Physics.Touch(ex.gameObject, worker, true, "enter");
        // The worker's z is taken before the hit frame runs. Equality at 489 then proves he did
        // not move from the moment of contact.
        z = worker.transform.position.z;
        Frames(1);
        Assert.True(worker.GetComponent<WorkerController>().isFall);
        Assert.True(Alerted(WorkerHit));
        Keys(false, KeyCode.W);
        // The delay is converted to frames at 50 per second, for example 5 s gives 250 frames and
        // this runs 245. The board must still be hidden then and must be shown 10 frames later.
        Frames((int)(delay * 50) - 5);
        Assert.True(worker.GetComponent<WorkerController>().isFall);
        Assert.Equal(z, worker.transform.position.z);
        Assert.False(Showing(GUIName.SolutionBoard));
        Frames(10);
        Assert.True(Solved("safetysim.stage" + n + ".solution"));
    }

    [Fact]
    public void Stage9ForwardThenReverseWhileTheWorkerMovesWithTheMachineUntilHit()
    {
        EngineLoop.BeginSceneLoad();
        Hud();
        // The worker starts 1.5 units ahead of the machine in z and is routed to -210.
        Excavator ex = Yumbo(new Vector3(0f, 0f, -191.5f));
        ex.gameObject.AddComponent<YumboColliderScript>();
        GameObject worker = RouteWorker(new Vector3(5f, 0f, -190f), new Vector3(5f, 0f, -210f));
        var stage = Go("Stage").AddComponent<Safety9Controller>();
        stage.yumbo = ex.gameObject;
        stage.worker = worker;
        EngineLoop.EndSceneLoad();

        Frames(1);
        Assert.True(Shows(DynamicTextName.Guide, "safetysim.stage4.GoStraight"));
        // The worker must not move for 20 frames while the machine stands.
        Frames(20);
        Assert.Equal(-190f, worker.transform.position.z);
        Keys(true, KeyCode.R, KeyCode.Y);
        // Driving with R and Y takes the machine below z -192 within 100 frames, and the worker
        // moves with it past -191.
        Assert.True(Until(() => ex.transform.position.z < -192f, 100));
        Assert.True(worker.transform.position.z < -191f);
        Frames(1);
        Assert.True(Shows(DynamicTextName.Guide, "safetysim.stage9.GoBack"));
        // Once the guide says go back, R and Y no longer move the machine. F and H then move it
        // back toward +z.
        float z = ex.transform.position.z;
        Frames(20);
        Assert.Equal(z, ex.transform.position.z);
        Keys(false, KeyCode.R, KeyCode.Y);
        Keys(true, KeyCode.F, KeyCode.H);
        Frames(20);
        Assert.True(ex.transform.position.z > z);

        Physics.Touch(ex.gameObject, worker, true, "enter");
        Frames(1);
        Assert.True(Alerted(WorkerHit));
        // The machine must stay frozen for 145 frames after the hit, with the solution opening
        // within 10 more.
        z = ex.transform.position.z;
        Frames(145);
        Assert.Equal(z, ex.transform.position.z);
        Assert.False(Showing(GUIName.SolutionBoard));
        Frames(10);
        Assert.True(Solved("safetysim.stage9.solution"));
    }

    [Fact]
    public void ReplayStepPutsTheSceneBackAndOffersTheSolutionWhileTheWorkerIsInView()
    {
        EngineLoop.BeginSceneLoad();
        // The settings are initialised before the HUD, as the menu would leave them.
        Settings();
        Hud();
        Excavator ex = Yumbo(new Vector3(0f, 0f, 20f));
        GameObject worker = Worker("Worker", new Vector3(2f, 0f, 8f), typeof(WorkerController));
        Go("Vest", Vector3.zero, true, worker).AddComponent<cakeslice.Outline>().enabled = false;
        GameObject rock = Box("Rock", new Vector3(-2f, 0f, 8f)), button = Go("SolutionButton", default, false), head = Go("Head");
        // The step judges whether the worker is in view from the MainCamera-tagged head. At its
        // default rotation the head faces +z toward the worker at z 8.
        head.tag = "MainCamera";
        head.AddComponent<Camera>();
        EngineLoop.EndSceneLoad();
        var step = new SafetySim2.LookWorkerShowSolution(ex.gameObject, ex.transform.position, worker, worker.transform.position, rock, rock.transform.position, button, FadeImage());
        Frames(1);
        // These lines break the scene on purpose: control is lost, the worker has fallen and all
        // three objects sit at (1, 1, 1). OnStart must undo all of this.
        ex.canWorking = false;
        worker.GetComponent<WorkerController>().Falling();
        worker.transform.position = rock.transform.position = ex.transform.position = Vector3.one;

        step.OnStart();
        Assert.Equal(new Vector3(2f, 0f, 8f), worker.transform.position);
        Assert.Equal(new Vector3(-2f, 0f, 8f), rock.transform.position);
        // Working is restored but canL stays off, and the vest outline is switched on to point out
        // the worker.
        Assert.True(ex.canWorking && !ex.canL && worker.GetComponentInChildren<cakeslice.Outline>().enabled);
        Assert.False(worker.GetComponent<Animator>().GetBool("IsFalling"));
        Assert.True(Shows(DynamicTextName.Guide, "novr.stage2.guide.LookWorker") && Shows(DynamicTextName.SolutionContent, "safetysim.stage2.solution"));

        // After the fade the solution button is there while the worker is in view; the step ends once the board was opened and closed.
        Assert.True(Until(() => { step.CheckSuccess(); return button.activeSelf; }, 150));
        // Turning the head to yaw 180 puts the worker out of view, which hides the button again.
        head.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        Assert.False(step.CheckSuccess() || button.activeSelf);
        // Closing the board alone does not end the step. It ends only after the board has been
        // opened and then closed, as 568 to 571 show.
        GUIManager.HideGUI(GUIName.SolutionBoard);
        Assert.False(step.CheckSuccess());
        GUIManager.ShowGUI(GUIName.SolutionBoard);
        Assert.False(step.CheckSuccess());
        GUIManager.HideGUI(GUIName.SolutionBoard);
        Assert.True(step.CheckSuccess());
        // Replayed, it waits for the board to be opened and closed again.
        step.OnStart();
        Assert.False(step.CheckSuccess());
    }
}
