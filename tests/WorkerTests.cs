/*
 * Checks workers, the instructor and route walkers built on navmesh agents, using Frames to step
 * time and Until to wait up to a frame budget. Anim reads an animator flag and Obstacle reports
 * whether the NavMeshObstacle is enabled; the tests treat an enabled obstacle as the sign that a
 * worker is standing still. Site builds the shared head, machine and instructor and stores them in
 * fields that the two instructor tests read after setup.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using static SafetyRig;

public class WorkerTests : GameTest
{
    static bool Anim(GameObject g, string param) { return g.GetComponent<Animator>().GetBool(param); }
    static bool Obstacle(GameObject g) { return g.GetComponent<NavMeshObstacle>().enabled; }

    [Fact]
    public void RouteWalkerGoesOnlyWhileToldAndStandsAsAnObstacleMeanwhile()
    {
        EngineLoop.BeginSceneLoad();
        GameObject walker = Worker("Walker", Vector3.zero, typeof(WorkerSetMove));
        var route = walker.GetComponent<WorkerSetMove>();
        Vector3 a = new Vector3(0f, 0f, 5f), b = new Vector3(5f, 0f, 5f);
        route.targets = new System.Collections.Generic.List<Transform> { Go("A", a).transform, Go("B", b).transform };
        route.speed = 5f;
        EngineLoop.EndSceneLoad();

        // Without isMove the walker stays at the origin, counted as an obstacle and not animated.
        Frames(20);
        Assert.True(walker.transform.position == Vector3.zero && Obstacle(walker) && !Anim(walker, "IsMoving"));

        route.isMove = true;
        // A is 5 away, so the window from 2.5 to 3.5 places the walker partway there.
        Frames(30);
        Assert.True(Anim(walker, "IsMoving") && !Obstacle(walker));
        Vector3 halfway = walker.transform.position;
        Assert.InRange(halfway.z, 2.5f, 3.5f);
        // Pausing must freeze the exact position and turn the obstacle back on.
        route.isMove = false;
        Frames(20);
        Assert.True(walker.transform.position == halfway && Obstacle(walker) && !Anim(walker, "IsMoving"));

        // Resumed, it goes on through A to B and halts there: the route does not loop.
        route.isMove = true;
        Assert.True(Until(() => Near(walker.transform.position, b), 200));
        // A hundred more frames show the walker stays at B and stops animating.
        Frames(100);
        Assert.True(Near(walker.transform.position, b) && !Anim(walker, "IsMoving"));
        // A looping route goes back to where the worker started.
        route.isLoop = true;
        Assert.True(Until(() => Near(walker.transform.position, Vector3.zero), 200));
    }

    [Fact]
    public void WorkerWorksSitsRegistersTheShovelAndFallsWithItsSound()
    {
        EngineLoop.BeginSceneLoad();
        // The pick is a child of the digger, and HideObject is pointed at it.
        GameObject man = Worker("Digger", Vector3.zero, typeof(WorkerController), typeof(WorkerCollider), typeof(HideObject));
        GameObject prop = man.GetComponent<HideObject>().objectHide = Go("Pick", default, true, man);
        // Only the bucket gets the extra Shovel argument; the collider checks further down tell
        // the two boxes apart by it.
        GameObject shovel = Box("Bucket", new Vector3(0f, 1f, 0f), 1f, false, "Shovel"), rock = Box("Rock", Vector3.one, 1f);
        // Bystanders on a path, with or without a worker controller, carry one too.
        GameObject[] by = { Worker("Bystander", new Vector3(-5f, 0f, 0f), typeof(DOTweenPath), typeof(HumanManage), typeof(HideObject)),
            Worker("Walker", new Vector3(-5f, 0f, 5f), typeof(WorkerController), typeof(DOTweenPath), typeof(HumanManage), typeof(HideObject)) };
        foreach (GameObject b in by)
        {
            b.GetComponent<HideObject>().objectHide = Go("Basket", default, true, b);
            b.GetComponent<HumanManage>().scream = Clip("scream");
        }
        EngineLoop.EndSceneLoad();
        var wc = man.GetComponent<WorkerController>();

        // The target's y of 7 is not reached: the stop is asserted exactly at (3, 0, 0), with the
        // obstacle on and the agent inactive.
        wc.Move(new Vector3(3f, 7f, 0f));
        Frames(1);
        Assert.True(Anim(man, "IsMoving") && !wc.isStop);
        Assert.True(Until(() => wc.isStop, 100) && man.transform.position == new Vector3(3f, 0f, 0f) && Obstacle(man) && !wc.IsActiveAgent());
        // Halted short of a spot by his stopping distance, he has reached it.
        man.GetComponent<NavMeshAgent>().stoppingDistance = 1f;
        wc.Move(new Vector3(3f, 0f, 4f));
        Frames(1);
        // WasMoveToTarget must hold for the spot even with y 9, so height is ignored, and must
        // fail for the origin.
        Assert.True(Until(() => wc.isStop, 100) && wc.WasMoveToTarget(new Vector3(3f, 9f, 4f)) && !wc.WasMoveToTarget(Vector3.zero));
        man.GetComponent<NavMeshAgent>().stoppingDistance = 0f;
        wc.Move(new Vector3(3f, 0f, 0f));
        Frames(1);
        Assert.True(Until(() => wc.isStop, 100) && wc.WasMoveToTarget(new Vector3(3f, 0f, 0f)));

        // SittingAndWorking during standing work must not switch to sitting. Work is unfinished 30
        // frames in and finished by frame 60.
        wc.Work();
        Frames(1);
        wc.SittingAndWorking();
        Frames(29);
        Assert.True(wc.isWork && Anim(man, "IsWorking") && !Anim(man, "IsSitWorking") && !wc.IsFinishWork());
        Frames(30);
        Assert.True(wc.IsFinishWork());
        // After the idle animation, SittingAndWorking now sets IsSitWorking and clears IsWorking.
        wc.ActiveIdleAnimation();
        Frames(1);
        wc.SittingAndWorking();
        Frames(1);
        Assert.True(wc.isWork && Anim(man, "IsSitWorking") && !Anim(man, "IsWorking"));

        var touched = man.GetComponent<WorkerCollider>();
        // Entering contact with the rock must not set the flag; entering with the shovel sets it,
        // and leaving clears it.
        Physics.Touch(rock, man, true, "enter");
        Assert.False(touched.isColliderShovel);
        Physics.Touch(shovel, man, true, "enter");
        Assert.True(touched.isColliderShovel);
        Physics.Touch(shovel, man, true, "exit");
        Assert.False(touched.isColliderShovel);

        // Knocked over: the scream, the fall, the carried pick hidden; a fallen worker neither walks nor works.
        Frames(1);
        // The pick is shown before the fall, so the later check sees the fall hide it.
        Assert.True(prop.activeSelf);
        wc.Falling();
        // Bystanders are told to fall through their isFalling flag directly.
        foreach (GameObject b in by) b.GetComponent<HumanManage>().isFalling = true;
        Assert.True(man.GetComponent<AudioSource>().isPlaying && wc.isFall);
        // Move and Work after the fall must be ignored: the position stays at (3, 0, 0) and both
        // flags stay off.
        wc.Move(Vector3.zero);
        wc.Work();
        Frames(50);
        Assert.True(Anim(man, "IsFalling") && !Anim(man, "IsMoving") && !Anim(man, "IsWorking") && !prop.activeSelf);
        // Both bystanders' baskets are hidden, whether or not they have a WorkerController.
        Assert.All(by, b => Assert.False(b.transform.Find("Basket").gameObject.activeSelf));
        Assert.Equal(new Vector3(3f, 0f, 0f), man.transform.position);
    }

    [Fact]
    public void PacingWorkerTurnsAtEachEndWaitsBehindAnotherAndIsGoneAfterFalling()
    {
        // The pacer and the worker in his way share layer 9.
        LayerMask.SetLayer("Worker", 9);
        EngineLoop.BeginSceneLoad();
        GameObject pacer = Worker("Pacer", Vector3.zero, typeof(WorkerActivityControl));
        pacer.layer = 9;
        var pace = pacer.GetComponent<WorkerActivityControl>();
        Vector3 end = new Vector3(10f, 0f, 0f);
        // The pacer paces between his start at the origin and this end at x 10.
        pace.beginTarget = end;
        pace.raycastTarget = Go("Ahead", new Vector3(100f, 0f, 0f)).transform;
        // Other stands at x 8, so the 5 m gap halts the pacer just short of x 3, hence the range
        // from 2 to 3.
        GameObject other = Worker("Other", new Vector3(8f, 0f, 0f), typeof(WorkerController));
        other.layer = 9;
        EngineLoop.EndSceneLoad();

        // A walking worker 5 m ahead stops him; once that one is out of the way he walks on.
        Frames(100);
        Assert.InRange(pacer.transform.position.x, 2f, 3f);
        Assert.True(Obstacle(pacer) && !Anim(pacer, "IsMoving"));
        // Moving Other 20 units off the line clears the way within one frame.
        other.transform.position = new Vector3(8f, 0f, 20f);
        Frames(1);
        Assert.True(Anim(pacer, "IsMoving"));
        Assert.True(Until(() => Near(pacer.transform.position, end), 200));
        // After reaching the end he walks back to the origin, and five frames later he has turned
        // out again.
        Assert.True(Until(() => Near(pacer.transform.position, Vector3.zero), 300));
        Frames(5);
        Assert.True(pacer.transform.position.x > 0.1f);

        // A fallen pacer is still active after 95 frames but gone by 105.
        pacer.GetComponent<WorkerController>().Falling();
        Frames(95);
        Assert.True(pacer.activeSelf);
        Frames(10);
        Assert.False(pacer.activeSelf);
    }

    GameObject head, yumbo, instructor;

    /// <summary>A site seen from the player's head (facing +z): the machine ahead at z 30, and the instructor, who is
    /// sent to a spot in view, or to a spot behind the head when that one is out of sight.</summary>
    InstructorManager Site(Vector3 spot, Vector3 spot2)
    {
        // Layers 9 and 10 separate workers from the machine.
        LayerMask.SetLayer("Worker", 9);
        LayerMask.SetLayer("Yumbo", 10);
        Settings();
        head = Go("Head", new Vector3(0f, 1.6f, 0f));
        head.tag = "MainCamera";
        head.AddComponent<Camera>();
        yumbo = Yumbo(new Vector3(0f, 0f, 30f)).gameObject;
        yumbo.layer = 10;
        // The vest child carries the Outline that the outline effect is expected to switch off.
        instructor = Worker("Instructor", new Vector3(-2f, 0f, 5f), typeof(InstructorManager), typeof(cakeslice.InteractiveOutlineEffect));
        instructor.layer = 9;
        Go("Vest", default, true, instructor).AddComponent<cakeslice.Outline>();
        var im = instructor.GetComponent<InstructorManager>();
        im.instructorTarget = Go("Spot", spot).transform;
        im.instructorTarget2 = Go("Spot2", spot2).transform;
        im.yumbo = yumbo.transform;
        return im;
    }

    [Fact]
    public void InstructorGoesToASpotInViewFacesTheMachineAndSignalsWhileAWorkerIsInAZone()
    {
        EngineLoop.BeginSceneLoad();
        // The first spot lies ahead of the head, which faces +z; the second lies behind it at z
        // −6.
        InstructorManager im = Site(new Vector3(4f, 0f, 12f), new Vector3(-4f, 0f, -6f));
        var zones = new CheckSignalWorker[2];
        string[] names = { "signalUpHandCollider", "signalWaveHandCollider" };
        for (int i = 0; i < 2; i++)
        {
            // Two trigger zones of size 4 at x 0 and x 10, z 20; the worker placed at (0, 0, 20)
            // sits inside the first.
            zones[i] = Box(names[i], new Vector3(10f * i, 0f, 20f), 4f, true).AddComponent<CheckSignalWorker>();
            zones[i].Yumbo = yumbo;
            zones[i].instructor = instructor;
        }
        GameObject worker = Worker("Worker", new Vector3(0f, 0f, 20f), typeof(WorkerController));
        EngineLoop.EndSceneLoad();

        Assert.True(Until(() => im.isStop && Near(instructor.transform.position, im.instructorTarget.position), 200));
        Frames(2);
        // y is zeroed so the facing check compares directions on the ground plane only.
        Vector3 toMachine = yumbo.transform.position - instructor.transform.position;
        toMachine.y = 0f;
        Assert.True(Near(instructor.transform.forward, toMachine.normalized));

        // A worker in a zone: the hand goes up, or waves, facing the machine; leaving the zone ends the signal.
        instructor.transform.rotation = Quaternion.identity;
        Physics.Touch(worker, zones[0].gameObject, true, "stay");
        Assert.True(Anim(instructor, "IsUpHand") && Near(instructor.transform.forward, toMachine.normalized));
        Physics.Touch(worker, zones[0].gameObject, true, "exit");
        Assert.False(Anim(instructor, "IsUpHand"));
        Physics.Touch(worker, zones[1].gameObject, true, "stay");
        Assert.True(Anim(instructor, "IsWaveHand"));
        Physics.Touch(worker, zones[1].gameObject, true, "exit");
        Assert.False(Anim(instructor, "IsWaveHand"));
        // A moving instructor does not signal.
        im.Move(Vector3.zero);
        Frames(1);
        Physics.Touch(worker, zones[0].gameObject, true, "stay");
        Assert.False(Anim(instructor, "IsUpHand"));

        // The player turns away from the first spot: the instructor takes the other one.
        head.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        Assert.True(Until(() => Near(instructor.transform.position, im.instructorTarget2.position), 400));

        // Turning the outline off must disable the Outline on the vest child.
        instructor.GetComponent<cakeslice.InteractiveOutlineEffect>().ActiveOutline(false);
        Assert.False(instructor.GetComponentInChildren<cakeslice.Outline>().enabled);
    }

    [Fact]
    public void PathWorkerFreezesWhileTheMachineIsCloseAheadAndTheInstructorIdlesIfItRests()
    {
        EngineLoop.BeginSceneLoad();
        Site(new Vector3(4f, 0f, 12f), new Vector3(-4f, 0f, -6f));
        // The carrier's path runs 10 units, from z 10 to z 20, over 5 s; the look point moves in
        // parallel one unit up and two ahead.
        GameObject carrier = Worker("Carrier", new Vector3(0f, 0f, 10f), typeof(DOTweenPath), typeof(WorkerManager), typeof(CheckDistanceWorker));
        carrier.GetComponent<DOTweenPath>().wps.Add(new Vector3(0f, 0f, 20f));
        carrier.GetComponent<DOTweenPath>().duration = 5f;
        GameObject look = Go("LookPoint", new Vector3(0f, 1f, 12f));
        look.AddComponent<DOTweenPath>().wps.Add(new Vector3(0f, 1f, 22f));
        look.GetComponent<DOTweenPath>().duration = 5f;
        look.AddComponent<TargetLookatManager>();
        carrier.GetComponent<WorkerManager>().targetLookat = look;
        var check = carrier.GetComponent<CheckDistanceWorker>();
        check.yumbo = yumbo;
        check.target = Go("Ahead", new Vector3(0f, 0f, 100f)).transform;
        check.instructorScript = instructor.GetComponent<InstructorManager>();
        // The instructor starts already on his spot, so no walk is needed first.
        instructor.transform.position = check.instructorScript.instructorTarget.position;
        EngineLoop.EndSceneLoad();

        Frames(50);
        // At 2 units a second, z 12 after 50 frames matches 0.02 s a frame.
        Assert.True(Near(carrier.transform.position, new Vector3(0f, 0f, 12f), 0.1f) && Anim(carrier, "IsMoving"));
        // The machine now stands 3 units ahead of the carrier.
        yumbo.transform.position = new Vector3(0f, 0f, 15f);
        Frames(1);
        Vector3 held = carrier.transform.position, lookHeld = look.transform.position;
        // IsUpHand is raised by hand; it must stay on while W is held and be cleared within two
        // frames of release.
        instructor.GetComponent<Animator>().SetBool("IsUpHand", true);
        Keys(true, KeyCode.W);
        Frames(20);
        Assert.True(carrier.transform.position == held && look.transform.position == lookHeld && !Anim(carrier, "IsMoving"));
        Assert.True(Anim(instructor, "IsUpHand"));
        Keys(false, KeyCode.W);
        Frames(2);
        Assert.False(Anim(instructor, "IsUpHand"));

        // With the machine moved back to z 30, the carrier and the look point move on and the
        // carrier animates again.
        yumbo.transform.position = new Vector3(0f, 0f, 30f);
        Frames(10);
        Assert.True(carrier.transform.position.z > held.z && look.transform.position.z > lookHeld.z && Anim(carrier, "IsMoving"));
    }
}
