using System;
using cakeslice;
using NoVR.GUI;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The desktop safety stages as a player meets them: a stage scene with the excavator, its cab
/// camera and controls, the player on foot, the panels, text slots, fade image and buttons, and
/// the stage's manager wired to them.
/// </summary>
public class NoVRSafetyTests : GameTest
{
    GameObject yumbo, yumboCamera, yumboController, humanPlayer, solutionButton, goInButton, goOutButton, talkButton, choosePanel;
    Transform humanTarget;
    Excavator ex;
    Image fade;

    static GameObject Go(string name, Vector3 pos, GameObject parent = null, string tag = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        go.transform.position = pos;
        if (tag != null) go.tag = tag;
        return go;
    }

    static GameObject Box(string name, Vector3 pos, Vector3 size, bool trigger = false, string tag = null, GameObject parent = null)
    {
        GameObject go = Go(name, pos, parent, tag);
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    static GameObject Panel(GUIName name)
    {
        var go = new GameObject(name.ToString());
        go.SetActive(false);
        go.AddComponent<GUIComponent>().nameGUI = name;
        return go;
    }

    static GameObject Button(string name, Action onClick)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.AddComponent<Button>().onClick.AddListener(() => onClick());
        return go;
    }

    /// <summary>The excavator (facing yaw) resting on a ground collider, its cab and controls, the player on foot (inactive), the HUD.</summary>
    void BuildSite(Vector3 yumboPos, float yaw, Vector3 humanFrom, Vector3 humanAt)
    {
        EngineLoop.BeginSceneLoad();
        yumbo = Box("Yumbo", yumboPos, new Vector3(3, 3, 5));
        yumbo.transform.rotation = Quaternion.Euler(0, yaw, 0);
        var anim = yumbo.AddComponent<Animator>();
        foreach (string layer in new[] { "BigArm", "SmallArm", "Shovel", "GrappleOpen" })
            anim.AddLayer(layer, layer + "Speed", 1f, false);
        anim.AddLayer("Rotate", "RotateSpeed", 4f, true);
        yumbo.AddComponent<AudioSource>();
        yumbo.AddComponent<Rigidbody>();
        yumbo.AddComponent<NavMeshObstacle>();
        Box("Ground", yumboPos - new Vector3(0, 2, 0), new Vector3(500, 1, 500));
        ex = yumbo.AddComponent<Excavator>();
        ex.clip = new AudioClip[8];
        for (int i = 0; i < 8; i++) ex.clip[i] = AudioClip.Create("clip" + i, 44100, 1, 44100, false);
        ex.TreadsL = ex.leftTread = Go("TreadsL", yumboPos, yumbo);
        ex.TreadsR = ex.rightTread = Go("TreadsR", yumboPos, yumbo);
        ex.pointHigh1 = ex.pointHigh2 = ex.pointHigh3 = ex.TreadsL;
        ex.TreadsL.AddComponent<MeshRenderer>();
        ex.TreadsR.AddComponent<MeshRenderer>();
        Go("Tank Thread", yumboPos, yumbo).AddComponent<BoxCollider>().isTrigger = true;
        yumbo.AddComponent<YumboColliderScript>();
        yumboCamera = Go("YumboCamera", yumbo.transform.TransformPoint(new Vector3(0, 3, 0)), yumbo, "MainCamera");
        yumboCamera.transform.rotation = Quaternion.Euler(0, yaw + 180, 0);
        yumboCamera.AddComponent<Camera>();
        yumboController = Go("YumboController", Vector3.zero);
        humanPlayer = Go("HumanPlayer", Vector3.zero, null, "MainCamera");
        humanPlayer.SetActive(false);
        humanPlayer.AddComponent<Camera>();
        humanTarget = Go("HumanTarget", humanFrom).transform;
        humanTarget.rotation = Quaternion.LookRotation(humanAt - humanFrom);

        foreach (GUIName name in new[] { GUIName.AlertDialog, GUIName.FinishDialog, GUIName.SolutionBoard })
            Panel(name);
        choosePanel = Panel(GUIName.ChooseTutorial);
        var choose = choosePanel.AddComponent<ChoosePanelSetting>();
        foreach (DynamicTextName name in Enum.GetValues(typeof(DynamicTextName)))
        {
            var slot = new GameObject("Text" + name);
            slot.AddComponent<Text>();
            slot.AddComponent<DynamicText>().nameText = name;
        }
        fade = new GameObject("Fade").AddComponent<Image>();
        var hud = new GameObject("HUD").AddComponent<NavigationGUIControl>();
        solutionButton = Button("SolutionButton", () => hud.ShowSolution(true));
        goInButton = Button("GoInButton", () => choose.ShowChoosePanel(true));
        goOutButton = Button("GoOutButton", () => choose.ShowChoosePanel(true));
        talkButton = Button("TalkButton", () => choose.ShowChoosePanel(true));
    }

    /// <summary>A worker (or the instructor) as the stage scenes hold one: animator bools, agent, outlines.</summary>
    static GameObject Worker(string name, Vector3 pos, string tag, bool instructor = false)
    {
        GameObject w = Box(name, pos, new Vector3(1, 2, 1), true, tag);
        var anim = w.AddComponent<Animator>();
        foreach (string p in new[] { "IsMoving", "IsFalling", "IsWorking", "IsSitWorking", "IsWaveHand" })
            anim.AddParameter(p, AnimatorControllerParameterType.Bool);
        anim.AddTransition(0, "Working", "IsWorking");
        anim.AddTransition(0, "Idle", "IsWorking", false);
        if (instructor) w.AddComponent<InstructorManager>(); else w.AddComponent<WorkerController>();
        w.AddComponent<InteractiveOutlineEffect>();
        Go("Helmet", pos, w).AddComponent<Outline>();
        return w;
    }

    static bool Outlined(GameObject g) { return g.GetComponentInChildren<Outline>().enabled; }
    static bool Anim(GameObject g, string param) { return g.GetComponent<Animator>().GetBool(param); }

    /// <summary>The stage manager with its inspector fields (the site's parts under each name the managers
    /// use, and the given ones), woken with the scene.</summary>
    void Manager(Type type, params object[] fields)
    {
        Component manager = new GameObject(type.Name).AddComponent(type);
        object[] site = { "yumbo", yumbo, "yumboCamera", yumboCamera, "yumboController", yumboController, "humanPlayer", humanPlayer,
            "humanPlayerTarget", humanTarget, "hummanPlayerTarget", humanTarget, "FadeImage", fade, "fadeImage", fade,
            "solutionButton", solutionButton, "choosePanel", choosePanel, "goinYumboButton", goInButton, "GoInYumboButton", goInButton,
            "GoOutYumboButton", goOutButton, "goOutYumboButton", goOutButton, "TalkButton", talkButton };
        for (int i = 0; i < site.Length; i += 2)
            if (type.GetField((string)site[i], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) != null)
                Inspector.Set(manager, (string)site[i], site[i + 1]);
        for (int i = 0; i < fields.Length; i += 2) Inspector.Set(manager, (string)fields[i], fields[i + 1]);
        EngineLoop.EndSceneLoad();
    }

    static void Seconds(float s) { Frames(Mathf.CeilToInt(s / 0.05f), 0.05f); }

    static void Until(Func<bool> done, float maxSeconds = 30f)
    {
        for (float t = 0; !done(); t += 0.05f)
        {
            Assert.True(t < maxSeconds, "not reached within " + maxSeconds + " s");
            EngineLoop.RunFrame(0.05f);
        }
    }

    static string Shown(DynamicTextName slot) { return GameObject.Find("Text" + slot).GetComponent<Text>().text; }
    static string Tr(string key) { return MenuManager.Instance.GetText(key); }
    static void Says(DynamicTextName slot, string key) { Assert.Equal(Tr(key), Shown(slot)); }
    static void Finished(string title = "message.FinishTutorial") { Assert.True(Open(GUIName.FinishDialog)); Says(DynamicTextName.FinishTitle, title); }
    /// <summary>After the step's 2 s fade-out: opens the solution board by its button, reads it, closes it.</summary>
    void ReadSolution(string key)
    {
        Seconds(2.1f);
        Click(solutionButton);
        Frames(1);
        if (key != null) Says(DynamicTextName.SolutionContent, key);
        GUIManager.HideGUI(GUIName.SolutionBoard);
        Frames(1);
    }
    /// <summary>Holds the levers one more second and checks the machine stays where it is.</summary>
    void Halted() { Vector3 at = yumbo.transform.position; Seconds(1); Assert.Equal(at, yumbo.transform.position); Input.Clear(); }
    static bool Open(GUIName panel) { return GUIManager.IsGUIActive(panel); }
    static void Click(GameObject button) { Assert.True(button.activeInHierarchy, button.name + " is hidden"); button.GetComponent<Button>().onClick.Invoke(); }
    static void Hold(params KeyCode[] keys) { Input.Clear(); foreach (KeyCode k in keys) Input.SetKey(k, true); }
    static readonly KeyCode[] Forward = { KeyCode.R, KeyCode.Y }, Back = { KeyCode.F, KeyCode.H };
    /// <summary>The choose panel's OK, as its button calls it.</summary>
    void OK() { Assert.True(choosePanel.activeSelf); choosePanel.GetComponent<ChoosePanelSetting>().ChooseOK(); }
    bool OnFoot { get { return humanPlayer.activeSelf && !yumboCamera.activeSelf && !yumboController.activeSelf; } }

    // ---- stage 1: the power line ----

    GameObject wire, goal, arm;
    ElectricalWireCollision wireScript;
    void Stage1()
    {
        BuildSite(Vector3.zero, 180, new Vector3(0, 1.5f, -10), new Vector3(0, 4, 10));
        var solver = new GameObject("Solver");
        solver.AddComponent<Obi.ObiSolver>();
        solver.AddComponent<ObiCollisionEventHandler>();
        wire = Go("Wire", new Vector3(0, 6, 10), solver, "ElectricalWire");
        wire.AddComponent<Obi.ObiRope>();
        wire.AddComponent<Outline>();
        Go("Wire2", new Vector3(0, 6, 30), solver, "ElectricalWire").AddComponent<Obi.ObiRope>();
        wireScript = Go("WireAlarm", Vector3.zero).AddComponent<ElectricalWireCollision>();
        wireScript.gameObject.AddComponent<AudioSource>().clip = AudioClip.Create("alarm", 441000, 1, 44100, false);
        arm = Box("Arm", new Vector3(0, 5, 0), Vector3.one, false, "ObiCollider", yumbo);
        arm.AddComponent<Obi.ObiCollider>();
        goal = Box("Goal", new Vector3(0, 0, 20), new Vector3(4, 4, 1), true, "Target");
        Manager(typeof(NoVRSafety1Manager), "Arrow", Go("Arrow", new Vector3(0, 3, 2)), "GoalPoint", goal, "wireScript", wireScript,
            "WireView", Go("WireView", new Vector3(0, 4, 10)), "Wire", wire);
        Frames(1);
    }

    [Fact]
    public void Stage1WireAccidentSolutionOnFootBoardAgainAndSafeRetryFinishes()
    {
        Stage1();
        Says(DynamicTextName.Guide, "safetysim.stage1.guide");
        Hold(Forward);
        Seconds(1);
        Assert.True(yumbo.transform.position.z > 0.5f);
        Physics.Touch(arm, wire, false, "enter");
        Frames(1);
        Assert.True(Open(GUIName.AlertDialog) && wireScript.GetComponent<AudioSource>().isPlaying);
        Says(DynamicTextName.Alert, "safetysim.stage1.alert");
        Halted();

        // After 5 s and a 1 s fade to black the trainee is on foot before the outlined wire.
        Until(() => OnFoot, 7f);
        Assert.True(wire.GetComponent<Outline>().enabled && !goal.activeSelf);
        Assert.Equal(humanTarget.position, humanPlayer.transform.position);
        ReadSolution("novr.safetysim1.solution");
        Assert.False(wire.GetComponent<Outline>().enabled || solutionButton.activeSelf);
        Frames(1);
        Click(goInButton);
        Says(DynamicTextName.Question_QuestionContent, "choose.GoInExcavator");
        OK();
        Until(() => !OnFoot, 2f);
        Assert.False(wireScript.GetComponent<AudioSource>().isPlaying || wire.activeSelf);
        Assert.True(goal.activeSelf);
        Assert.Equal(Vector3.zero, yumbo.transform.position);
        Says(DynamicTextName.Guide, "safetysim.stage1.gosafety");

        Hold(Forward);
        Seconds(2.5f);
        Physics.Touch(yumbo, goal, true, "enter");
        Frames(1);
        Finished();
        Assert.False(ex.canWorking);
    }

    [Fact]
    public void Stage1ButtonsFollowTheViewAndAnotherLineFailsTheRetry()
    {
        Stage1();
        Physics.Touch(arm, wire, false, "enter");
        Until(() => OnFoot, 7f);
        Quaternion away = Quaternion.Euler(0, 180, 0);
        humanPlayer.transform.rotation = away;
        Seconds(2.1f);
        Assert.False(solutionButton.activeSelf);
        Assert.True(wire.GetComponent<Outline>().enabled);
        humanPlayer.transform.rotation = humanTarget.rotation;
        ReadSolution(null);
        humanPlayer.transform.rotation = away;
        Frames(1);
        Assert.False(goInButton.activeSelf);
        humanPlayer.transform.rotation = humanTarget.rotation;
        Frames(1);
        Click(goInButton);
        OK();
        Until(() => !OnFoot, 2f);

        // The retry: touching another power line on the way ends it as a failure.
        Hold(Forward);
        Seconds(2.1f);
        Physics.Touch(arm, GameObject.Find("Wire2"), false, "enter");
        Frames(1);
        Finished("message.FailTutorial");
        Assert.True(Open(GUIName.AlertDialog));
        Says(DynamicTextName.Alert, "safetysim.stage1.alert");
        Assert.False(ex.canWorking);
    }

    // ---- stage 3: the side slip ----

    [Fact]
    public void Stage3SideSlipFadesResetsThenSolutionOnFootFinishes()
    {
        BuildSite(new Vector3(-20, 0, 0), 0, new Vector3(-10, 1.5f, -10), new Vector3(-20, 0, 0));
        GameObject rope = Go("Rope", new Vector3(-20, 3, 3));
        rope.SetActive(false);
        GameObject shovel = Box("Shovel", new Vector3(-20, 1, 4), Vector3.one, true, "Target", yumbo);
        shovel.AddComponent<Outline>();
        GameObject sandBag = Box("SandBag", new Vector3(-19, 0, 5), Vector3.one, true);
        Manager(typeof(NoVRSafety3Manager), "rope", rope, "sandBag", sandBag, "shovel", shovel,
            "sandBagScript", sandBag.AddComponent<SafetySim3.CheckColliderSandBag>());
        Seconds(0.3f);
        Assert.True(rope.activeSelf);
        Says(DynamicTextName.Guide, "safetysim.stage3.guide");
        Assert.False(shovel.GetComponent<Outline>().enabled);

        Physics.Touch(shovel, sandBag, true, "enter");
        sandBag.transform.position += Vector3.up;
        Seconds(3);
        Assert.InRange(yumbo.transform.position.x, -23.2f, -22.8f);
        Until(() => yumbo.transform.position.x <= -26.5f, 4f);
        Frames(1);
        Assert.False(rope.activeSelf);
        Says(DynamicTextName.Guide, "message.YumboFalling");
        Seconds(4.5f);
        Assert.False(OnFoot);
        Until(() => OnFoot, 2f);
        Assert.Equal(new Vector3(-20, 0, 0), yumbo.transform.position);
        Assert.Equal(new Vector3(-19, 0, 5), sandBag.transform.position);
        Assert.True(shovel.GetComponent<Outline>().enabled && solutionButton.activeSelf);
        Assert.False(ex.canWorking);

        // The board counts only once the 2 s fade-out is over.
        Click(solutionButton);
        Frames(1);
        GUIManager.HideGUI(GUIName.SolutionBoard);
        ReadSolution("safetysim.stage3.solution");
        Finished();
        Assert.False(shovel.GetComponent<Outline>().enabled);
        // Started again, the on-foot step waits for the board once more.
        var steps = (System.Collections.Generic.List<NextStepCondition>)typeof(StageManager).GetField("tutorialSteps",
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(UnityEngine.Object.FindObjectOfType<NoVRSafety3Manager>());
        steps[1].OnStart();
        Assert.False(steps[1].CheckSuccess());
    }

    // ---- stage 4: reversing into the worker ----

    [Fact]
    public void Stage4ReverseIntoWorkerSolutionClearTheWorkerAndReverseSafely()
    {
        BuildSite(new Vector3(0, 0, -180), 180, new Vector3(10, 1.5f, -182), new Vector3(0, 0, -182));
        GameObject worker = Worker("Worker", new Vector3(3, 0, -170), "Instructor");
        Manager(typeof(NoVRSafety4Manager), "worker", worker, "workerTarget", Go("WorkerTarget", new Vector3(0, 0, -188)).transform);
        Frames(1);
        Says(DynamicTextName.Guide, "safetysim.stage4.GoStraight");
        Hold(Forward);
        Until(() => Shown(DynamicTextName.Guide) == Tr("safetysim.stage4.GoBack"), 10f);
        Assert.True(yumbo.transform.position.z > -175f);

        // The worker walks behind the machine and sits down to work; backing into them knocks them over.
        Hold(Back);
        Until(() => Anim(worker, "IsSitWorking"), 10f);
        Until(() => yumbo.transform.position.z < -184f, 15f);
        Physics.Touch(yumbo, worker, true, "enter");
        Frames(1);
        Assert.True(Anim(worker, "IsFalling") && Open(GUIName.AlertDialog));
        Assert.Equal(-0.9f, worker.transform.position.y, 3);
        Says(DynamicTextName.Alert, SafetyRig.WorkerHit);
        Halted();

        // The scene is reset and the worker outlined; the solution opens while the worker is in view.
        Until(() => Outlined(worker), 7f);
        Assert.Equal(new Vector3(0, 0, -180), yumbo.transform.position);
        Assert.Equal(new Vector3(3, 0, -170), worker.transform.position);
        Assert.False(Open(GUIName.AlertDialog) || Anim(worker, "IsFalling"));
        Says(DynamicTextName.Guide, "novr.stage2.guide.LookWorker");
        ReadSolution("safetysim.stage4.solution");
        Assert.False(Outlined(worker) || solutionButton.activeSelf);

        // Forward again, then get out: the worker goes back behind the machine.
        Hold(Forward);
        Until(() => Shown(DynamicTextName.Guide) == Tr("novr.stage2.guide.GoOutYumbo"), 10f);
        Input.Clear();
        Until(() => Anim(worker, "IsSitWorking"), 10f);
        Click(goOutButton);
        Frames(1);
        Says(DynamicTextName.Question_QuestionContent, "choose.GoOutExcavator");
        OK();
        Until(() => OnFoot, 2f);

        // On foot: tell the worker to leave, then board again and reverse to the end.
        Assert.True(Outlined(worker));
        Seconds(2.1f);
        Click(talkButton);
        OK();
        Seconds(1);
        Assert.False(talkButton.activeSelf);
        Assert.True(worker.transform.position.z > -185f);
        Click(goInButton);
        Says(DynamicTextName.Question_QuestionContent, "choose.GoInExcavator");
        OK();
        Until(() => !OnFoot, 1.2f);
        Seconds(2.1f);
        Assert.False(fade.enabled);
        Hold(Back);
        Until(() => Open(GUIName.FinishDialog), 30f);
        Assert.True(yumbo.transform.position.z < -195f);
        Finished();
        Assert.False(ex.canWorking);
    }

    // ---- stage 5: the weak board ----

    [Fact]
    public void Stage5FallFromTheBoardCheckOnFootBoardAgainAndRetryToTheFinish()
    {
        BuildSite(Vector3.zero, 0, new Vector3(8, 1.5f, 5), Vector3.zero);
        GameObject board = Go("Board", new Vector3(0, 0, -5)), fake = Go("FakeBoard", new Vector3(0, 0, -5)), arrow = Go("Arrow", Vector3.zero);
        fake.SetActive(false);
        GameObject drop = Box("LocalDrop", new Vector3(0, 0, -5), new Vector3(3, 1, 1), true), finish = Box("Finish", new Vector3(0, 0, -15), new Vector3(3, 1, 1), true);
        drop.AddComponent<CheckGotoGoal>();
        finish.AddComponent<CheckGotoGoal>();
        GameObject truck = Go("Truck", new Vector3(20, 0, 0)), tracks = yumbo.transform.Find("Tank Thread").gameObject;
        Manager(typeof(NoVRSafety5Controller), "broadDrop", board, "broadFake", fake, "localDrop", drop, "arrowGuide", arrow,
            "startPoint", Vector3.zero, "viewFocus", Go("ViewFocus", new Vector3(4, 0, -5)), "truck", truck, "finishTarget", finish);
        Frames(1);
        Says(DynamicTextName.Guide, "ver2.stage1.message.goto_forward");
        Assert.False(ex.CanRotating);
        Hold(Forward);
        Until(() => yumbo.transform.position.z < -4.5f, 10f);
        Physics.Touch(tracks, drop, true, "enter");
        Frames(1);
        Assert.True(fake.activeSelf && !board.activeSelf);

        // The fake board gives way and the machine tips over (the physics' part, done here).
        yumbo.transform.rotation = Quaternion.Euler(70, 0, 0);
        Frames(1);
        Assert.True(Open(GUIName.AlertDialog));
        Says(DynamicTextName.Alert, "message.YumboFalling");
        Assert.False(ex.canWorking);
        Until(() => OnFoot, 7f);
        Assert.Equal(Vector3.zero, yumbo.transform.position);
        Assert.Equal(Quaternion.identity, yumbo.transform.rotation);
        Assert.False(Open(GUIName.AlertDialog));
        Assert.True(arrow.activeSelf);
        Assert.Equal(25.5f, truck.transform.position.y);

        // On foot: the solution opens while the focus point is in view, and once only.
        Seconds(2.1f);
        Click(solutionButton);
        Frames(1);
        Says(DynamicTextName.SolutionContent, "safetysim.stage5.solution");
        Assert.False(solutionButton.activeSelf);
        GUIManager.HideGUI(GUIName.SolutionBoard);
        Frames(2);
        Click(goInButton);
        OK();
        Until(() => !OnFoot, 2f);
        Assert.True(board.activeSelf && !fake.activeSelf && !arrow.activeSelf);
        Assert.True(ex.canWorking && ex.CanRotating);

        Hold(Forward);
        Until(() => yumbo.transform.position.z < -4.5f, 10f);
        Physics.Touch(tracks, drop, true, "enter");
        Until(() => yumbo.transform.position.z < -14.5f, 15f);
        Assert.False(Open(GUIName.FinishDialog));
        Physics.Touch(tracks, finish, true, "enter");
        Frames(1);
        Finished();
    }

    // ---- stages 6, 7 and 8: the swing that hits a worker ----

    [Theory]
    [InlineData(typeof(NoVRSafety6Controller), "safetysim.stage6")]
    [InlineData(typeof(NoVRSafety7Controller), "safetysim.stage7")]
    [InlineData(typeof(NoVRSafety8Controller), "safetysim.stage8")]
    public void Stages678SwingAccidentSolutionTalkTheWorkerAwayAndLoadTheTruck(Type controller, string stage)
    {
        BuildSite(Vector3.zero, 0, new Vector3(-6, 1.5f, -14), new Vector3(2, 0, -4));
        GameObject bucket = Box("bucketBody", new Vector3(0, 1, -6), Vector3.one, true);
        var shave = bucket.AddComponent<BucketShaveSoil>();
        GameObject soil = shave.bucketSoil = Go("BucketSoil", bucket.transform.position, bucket);
        shave.fallSoilParticle = Go("FallSoil", bucket.transform.position, bucket);
        shave.bucketPoint1 = Go("BucketPoint1", new Vector3(0, 1, -6), bucket);
        Transform tip = (shave.bucketPoint2 = Go("BucketPoint2", new Vector3(0, 0.8f, -6.5f), bucket)).transform;
        shave.fallSoilPoint = Go("FallSoilPoint", new Vector3(0, 0.5f, -6), bucket);
        bucket.AddComponent<ChangeIsDiggingWithTerrain>().checkTriggerTerrainScript = bucket.AddComponent<CheckTriggerWithTerrain>();
        GameObject terrain = Box("Terrain", new Vector3(-6, -1, -6), new Vector3(4, 1, 4), false, "Terrain");
        GameObject dumper = Box("Dumper", new Vector3(8, 2, -6), new Vector3(3, 2, 4), true), truckSoil = Go("TruckSoil", new Vector3(8, 2, -6), dumper);
        truckSoil.AddComponent<ParticleSystem>();
        truckSoil.SetActive(false);
        dumper.AddComponent<TruckControl>().soilEffect = truckSoil;
        GameObject worker = Worker("Worker", new Vector3(3, 0, -8), "Worker");
        Manager(controller, "bucket", bucket, "dirtPile", terrain, "truck", dumper, "dumperColliderGO", dumper, "worker", worker,
            "guide", stage + ".guide", "workerTarget", Go("WorkerTarget", new Vector3(1, 0, -4)).transform, "solution", stage + ".solution",
            "workerTarget2", Go("WorkerTarget2", new Vector3(14, 0, -14)).transform);
        Frames(1);
        Says(DynamicTextName.Guide, stage + ".guide");
        Assert.False(soil.activeSelf || ex.CanGoing);

        // The worker walks into the swing area only while the machine swings.
        Seconds(1);
        Assert.Equal(new Vector3(3, 0, -8), worker.transform.position);
        Hold(KeyCode.W);
        Seconds(1);
        Assert.True(worker.transform.position.x < 2f);
        Input.Clear();
        Frames(1);
        Vector3 stood = worker.transform.position;
        Seconds(0.5f);
        Assert.Equal(stood, worker.transform.position);
        Physics.Touch(yumbo, worker, true, "enter");
        Frames(1);
        Assert.True(Anim(worker, "IsFalling") && Open(GUIName.AlertDialog));
        Says(DynamicTextName.Alert, SafetyRig.WorkerHit);
        Until(() => Outlined(worker), 5f);
        Assert.False(Open(GUIName.AlertDialog) || ex.canWorking);
        Assert.Equal(new Vector3(3, 0, -8), worker.transform.position);
        Says(DynamicTextName.Guide, "novr.stage2.guide.CheckAround");
        ReadSolution(stage + ".solution");
        Assert.False(Outlined(worker) || solutionButton.activeSelf);

        Click(goOutButton);
        OK();
        Until(() => OnFoot, 2f);
        Assert.True(Outlined(worker));
        Says(DynamicTextName.Question_QuestionContent, "choose.TalkWorkerGoOut");
        Seconds(2.1f);
        Click(talkButton);
        OK();
        Seconds(2);
        Assert.False(Outlined(worker));
        Assert.True(worker.transform.position.x > 6f);
        Click(goInButton);
        OK();
        Until(() => !OnFoot, 1.2f);
        Assert.False(fade.enabled);
        Assert.True(ex.canWorking);

        // Load once: dig a bucketful in the terrain, swing it over the truck and open the bucket.
        bucket.transform.position = terrain.transform.position;
        Physics.Touch(bucket, terrain, true, "enter");
        Frames(2);
        Physics.Touch(bucket, terrain, true, "exit");
        bucket.transform.position = new Vector3(4, 3, -6);
        Frames(2);
        Assert.True(soil.activeSelf && !Open(GUIName.FinishDialog));
        bucket.transform.position = dumper.transform.position;
        tip.position += new Vector3(0, 0.4f, 0);
        Frames(2);
        Assert.True(truckSoil.activeSelf);
        Finished();
    }

    // ---- stage 9: reversing with the instructor ----

    [Fact]
    public void Stage9ReverseIntoWorkerAskTheInstructorAndReverseUnderTheirSignals()
    {
        BuildSite(new Vector3(0, 0, -185), 0, new Vector3(3, 1.5f, -200), new Vector3(3, 1.5f, -190));
        GameObject worker = Worker("Worker", new Vector3(0, 0, -176), "Worker");
        GameObject instructor = Worker("Instructor", new Vector3(6, 0, -190), "Instructor", true);
        instructor.SetActive(false);
        instructor.layer = 9;
        var guide = instructor.GetComponent<InstructorManager>();
        guide.instructorTarget = Go("InstructorTarget", new Vector3(4, 0, -174)).transform;
        guide.instructorTarget2 = Go("InstructorTarget2", new Vector3(8, 0, -174)).transform;
        guide.yumbo = yumbo.transform;
        Manager(typeof(NoVRSafety9Manager), "worker", worker, "Instructor", instructor);
        Assert.False(yumbo.GetComponent<NavMeshObstacle>().enabled);
        Hold(Forward);
        Until(() => Shown(DynamicTextName.Guide) == Tr("safetysim.stage9.GoBack"), 12f);
        Assert.True(yumbo.transform.position.z < -192f);

        // Backing into the worker: the alert, then the solution opens by itself after 3 s.
        Hold(Back);
        Until(() => yumbo.transform.position.z > -179f, 20f);
        Physics.Touch(yumbo, worker, true, "enter");
        Frames(1);
        Assert.True(Anim(worker, "IsFalling") && Open(GUIName.AlertDialog));
        Halted();
        Until(() => Open(GUIName.SolutionBoard), 3f);
        Says(DynamicTextName.SolutionContent, "safetysim.stage9.solution");
        GUIManager.HideGUI(GUIName.SolutionBoard);
        Frames(1);
        Assert.False(Open(GUIName.AlertDialog));
        Says(DynamicTextName.Guide, "choose.GoOutExcavator");
        Click(goOutButton);
        OK();

        // On foot, the outlined instructor is asked to guide; they walk to their post behind the machine.
        Until(() => OnFoot, 2f);
        Assert.True(yumbo.GetComponent<NavMeshObstacle>().enabled);
        Assert.True(instructor.activeSelf && !guide.enabled && Outlined(instructor));
        Assert.Equal(new Vector3(3, 1.5f, -200), humanPlayer.transform.position);
        Says(DynamicTextName.Question_QuestionContent, "choose.RequireInstructor");
        Seconds(2.1f);
        Click(talkButton);
        OK();
        Frames(1);
        Assert.True(guide.enabled && !Outlined(instructor));
        Click(goInButton);
        OK();
        // The screen fades to black before the player is back in the cab.
        Seconds(0.5f);
        Assert.True(OnFoot && fade.enabled);
        Until(() => !OnFoot, 0.7f);
        Until(() => !fade.enabled, 1.2f);
        Says(DynamicTextName.Guide, "safetysim.stage4.GoStraight");

        // The safe redo: forward, then back until the instructor signals stop for 5 s, then on to the end.
        Hold(Forward);
        Until(() => Shown(DynamicTextName.Guide) == Tr("safetysim.stage4.GoBack"), 20f);
        Assert.Equal(new Vector3(4, 0, -174), instructor.transform.position);
        Hold(Back);
        Until(() => Anim(instructor, "IsWaveHand"), 12f);
        Says(DynamicTextName.Guide, "novr.stage9.guide.StopWaitWorker");
        Frames(1);
        Vector3 stop = yumbo.transform.position;
        Seconds(4.5f);
        Assert.Equal(stop, yumbo.transform.position);
        Until(() => !Anim(instructor, "IsWaveHand"), 1f);
        Until(() => Open(GUIName.FinishDialog), 8f);
        Assert.True(yumbo.transform.position.z > -180f);
        Finished();
        Assert.False(ex.canWorking);
    }

    // ---- stage 2: the swung load ----

    static GameObject Rock(string name, Vector3 pos)
    {
        GameObject rock = Box(name, pos, Vector3.one, true);
        rock.AddComponent<Obi.ObiRigidbody>();
        rock.AddComponent<RockControl>();
        Go(name + "Target", pos + new Vector3(0, 0, -2), rock, "Target");
        return rock;
    }

    [Fact]
    public void Stage2LiftLoadSwingIntoTheWorkerReplayTalkThemOutAndLoadAgain()
    {
        BuildSite(new Vector3(172, 10, -165), 0, new Vector3(185, 11.5f, -168), new Vector3(170, 10, -170));
        GameObject worker = Worker("Worker", new Vector3(176, 10.29f, -172), null);
        var touched = worker.AddComponent<WorkerCollider>();
        GameObject rock = Rock("Rock", new Vector3(166, 10, -174)), rock2 = Rock("Rock2", new Vector3(163, 10, -170));
        GameObject shovel = Box("Bucket", new Vector3(172, 11, -170), Vector3.one, true, "Shovel", yumbo);
        GameObject area = Box("CheckArea", new Vector3(0, 13, 0), new Vector3(2, 2, 2), true);
        area.AddComponent<CheckCollisionShovel>();
        GameObject plane = Box("TruckBed", new Vector3(160, 11, -160), new Vector3(4, 1, 4), true, "PlaneSurface");
        GameObject rope = Go("Rope", rock.transform.position + Vector3.up), ropeReplace = Go("RopeReplace", rock2.transform.position + Vector3.up);
        rope.SetActive(false);
        ropeReplace.SetActive(false);
        Manager(typeof(NoVRSafety2Manager), "shovel", shovel, "rope", rope, "ropeReplace", ropeReplace, "arrow", Go("Arrow", new Vector3(170, 14, -168)),
            "rock", rock, "rock2", rock2, "worker", worker, "checkCollArea", area, "workerTarget", Go("WorkerTarget", new Vector3(176, 10.29f, -160)).transform);
        Frames(1);
        Says(DynamicTextName.Guide, "safetysim.stage2.guide.PickRockUp");
        Assert.False(Outlined(worker) || ex.canL || ex.canJ);

        // Lift: the bucket enters the area over the rock, the worker walks to the rock and rigs it.
        Action<GameObject> lift = hung =>
        {
            Assert.True(area.activeSelf);
            Physics.Touch(shovel, area, true, "enter");
            Frames(1);
            Assert.False(ex.canWorking || area.activeSelf);
            Until(() => Anim(worker, "IsWorking"), 5f);
            Until(() => hung.activeSelf, 2f);
        };
        Action load = () =>
        {
            rock.transform.position = plane.transform.position;
            Physics.Touch(rock, plane, true, "stay");
            Frames(1);
        };
        lift(rope);
        Assert.True(Vector3.Distance(new Vector3(166, 10.29f, -176), worker.transform.position) < 0.2f);
        Says(DynamicTextName.Guide, "safetysim.stage2.guide.MoveRockIntoPlaneTruck");
        load();
        Assert.False(rope.activeSelf);
        Says(DynamicTextName.Guide, "safetysim.stage2.guide.PickRockUp");
        lift(ropeReplace);
        Assert.True(ex.canWorking);

        // The second load is swung toward the worker's spot and knocks them over.
        Says(DynamicTextName.Guide, "safetysim.stage2.TurnLeftAndMoveRock");
        Until(() => worker.transform.position.x > 180f, 2f);
        Frames(2);
        Physics.Touch(rock2, worker, true, "enter");
        Frames(1);
        Assert.True(touched.isColliderShovel && Anim(worker, "IsFalling") && Open(GUIName.AlertDialog));
        Assert.Equal(9.104f, worker.transform.position.y, 3);
        Until(() => Outlined(worker), 7f);
        Assert.False(rock2.activeSelf || ropeReplace.activeSelf || Open(GUIName.AlertDialog));
        Assert.Equal(new Vector3(166, 10, -174), rock.transform.position);
        Assert.Equal(new Vector3(176, 10.29f, -172), worker.transform.position);
        Says(DynamicTextName.Guide, "novr.stage2.guide.LookWorker");
        ReadSolution("safetysim.stage2.solution");

        // The replay: lift, get out, talk the worker out of the area, board again, load.
        lift(rope);
        Click(goOutButton);
        OK();
        Until(() => OnFoot, 2f);
        Assert.True(Outlined(worker));
        Seconds(2.1f);
        Click(talkButton);
        OK();
        Frames(1);
        Click(goInButton);
        OK();
        Until(() => !OnFoot, 1.2f);
        Until(() => !fade.enabled, 2.2f);
        Assert.False(Open(GUIName.FinishDialog));
        load();
        Finished();
        Assert.False(ex.canWorking);
    }

    // ---- the background excavator ----

    [Fact]
    public void BackgroundExcavatorSwingsDrivesForwardAndBackAndScrollsItsTracks()
    {
        EngineLoop.BeginSceneLoad();
        GameObject bg = Go("BgYumbo", new Vector3(10, 0, 10));
        var anim = bg.AddComponent<Animator>();
        foreach (string layer in new[] { "BigArm", "SmallArm", "Shovel", "GrappleOpen" })
            anim.AddLayer(layer, layer + "Speed", 1f, false);
        anim.AddLayer("Rotate", "RotateSpeed", 2f, true);
        var control = bg.AddComponent<NoVRSafetySim9.BgYumboControl>();
        control.TreadsL = Go("TreadsL", bg.transform.position, bg);
        control.TreadsR = Go("TreadsR", bg.transform.position, bg);
        control.TreadsL.AddComponent<MeshRenderer>();
        control.TreadsR.AddComponent<MeshRenderer>();
        EngineLoop.EndSceneLoad();
        Material treads = control.TreadsL.GetComponent<Renderer>().material;

        // A 4 s swing (layer 5 at speed 0.5 over its 2 s clip), from the arms' rest pose.
        Seconds(1);
        Assert.Equal(0.5f, anim.GetFloat("RotateSpeed"));
        Assert.Equal(1f, anim.GetCurrentAnimatorStateInfo(1).normalizedTime);
        Assert.Equal(0.3628319f, anim.GetCurrentAnimatorStateInfo(2).normalizedTime, 4);
        Assert.Equal(new Vector3(10, 0, 10), bg.transform.position);
        Until(() => anim.GetFloat("RotateSpeed") == 0f, 4f);

        // Then 3 s forward (against its forward axis) and 3 s back, the treads scrolling each way; then the swing again.
        Seconds(3);
        Assert.InRange(bg.transform.position.z, 7.7f, 7.8f);
        Assert.True(treads.mainTextureOffset.y > 0f && treads.mainTextureOffset.x == 0f);
        Seconds(1.5f);
        Assert.InRange(bg.transform.position.z, 8.8f, 9f);
        Assert.True(treads.mainTextureOffset.y <= 0f);
        Until(() => anim.GetFloat("RotateSpeed") == 0.5f, 2f);
        Assert.Equal(10f, bg.transform.position.z, 1);
        Seconds(1);
        Assert.True(anim.GetCurrentAnimatorStateInfo(5).normalizedTime > 0.2f);
    }
}
