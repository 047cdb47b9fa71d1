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

    /// <summary>Flat ground under the tracks: as the terrain's collision does, it keeps the machine from tilting
    /// (the driving steps' shake tilts it a little each frame).</summary>
    class Ground : MonoBehaviour
    {
        void LateUpdate() { transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0); }
    }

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

    static void Look(Transform t, Vector3 from, Vector3 at)
    {
        t.position = from;
        t.rotation = Quaternion.LookRotation(at - from);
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

    /// <summary>The excavator (facing yaw), its cab and controls, the player on foot (inactive), the HUD.</summary>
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
        yumbo.AddComponent<Rigidbody>().useGravity = false;
        yumbo.AddComponent<NavMeshObstacle>();
        yumbo.AddComponent<Ground>();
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
        humanTarget = Go("HumanTarget", Vector3.zero).transform;
        Look(humanTarget, humanFrom, humanAt);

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
        if (instructor) w.AddComponent<InstructorManager>(); else w.AddComponent<WorkerController>();
        w.AddComponent<InteractiveOutlineEffect>();
        Go("Helmet", pos, w).AddComponent<Outline>();
        return w;
    }

    static bool Outlined(GameObject g) { return g.GetComponentInChildren<Outline>().enabled; }
    static bool Anim(GameObject g, string param) { return g.GetComponent<Animator>().GetBool(param); }

    /// <summary>The stage manager with its inspector fields, woken with the scene.</summary>
    static T Manager<T>(params object[] fields) where T : MonoBehaviour
    {
        var go = new GameObject(typeof(T).Name);
        T manager = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2) Inspector.Set(manager, (string)fields[i], fields[i + 1]);
        EngineLoop.EndSceneLoad();
        return manager;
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
    static bool Open(GUIName panel) { return GUIManager.IsGUIActive(panel); }
    static void Click(GameObject button) { Assert.True(button.activeInHierarchy, button.name + " is hidden"); button.GetComponent<Button>().onClick.Invoke(); }
    static void Hold(params KeyCode[] keys) { Input.Clear(); foreach (KeyCode k in keys) Input.SetKey(k, true); }
    static readonly KeyCode[] Forward = { KeyCode.R, KeyCode.Y }, Back = { KeyCode.F, KeyCode.H };
    /// <summary>The choose panel's OK, as its button calls it.</summary>
    void OK() { Assert.True(choosePanel.activeSelf); choosePanel.GetComponent<ChoosePanelSetting>().ChooseOK(); }
    bool OnFoot { get { return humanPlayer.activeSelf && !yumboCamera.activeSelf && !yumboController.activeSelf; } }

    // ---- stage 1: the power line ----

    GameObject wire, goal, wireView;
    ElectricalWireCollision wireScript;
    NoVRSafety1Manager Stage1()
    {
        BuildSite(Vector3.zero, 180, new Vector3(0, 1.5f, -10), new Vector3(0, 4, 10));
        var solver = new GameObject("Solver");
        solver.AddComponent<Obi.ObiSolver>();
        solver.AddComponent<ObiCollisionEventHandler>();
        wire = Go("Wire", new Vector3(0, 6, 10), solver, "ElectricalWire");
        wire.AddComponent<Obi.ObiRope>();
        wire.AddComponent<Outline>();
        wireScript = Go("WireAlarm", Vector3.zero).AddComponent<ElectricalWireCollision>();
        wireScript.gameObject.AddComponent<AudioSource>().clip = AudioClip.Create("alarm", 441000, 1, 44100, false);
        Box("Arm", new Vector3(0, 5, 0), Vector3.one, false, "ObiCollider", yumbo).AddComponent<Obi.ObiCollider>();
        goal = Box("Goal", new Vector3(0, 0, 20), new Vector3(4, 4, 1), true, "Target");
        wireView = Go("WireView", new Vector3(0, 4, 10));
        return Manager<NoVRSafety1Manager>("Arrow", Go("Arrow", new Vector3(0, 3, 2)), "GoalPoint", goal, "yumbo", yumbo,
            "yumboCamera", yumboCamera, "yumboController", yumboController, "humanPlayer", humanPlayer, "humanPlayerTarget", humanTarget,
            "wireScript", wireScript, "FadeImage", fade, "solutionButton", solutionButton, "goinYumboButton", goInButton,
            "WireView", wireView, "choosePanel", choosePanel, "Wire", wire);
    }

    [Fact]
    public void Stage1WireAccidentSolutionOnFootBoardAgainAndSafeRetryFinishes()
    {
        Stage1();
        Frames(1);
        Assert.Equal(Tr("safetysim.stage1.guide"), Shown(DynamicTextName.Guide));
        Hold(Forward);
        Seconds(1);
        Assert.True(yumbo.transform.position.z > 0.5f);
        Physics.Touch(yumbo.transform.Find("Arm").gameObject, wire, false, "enter");
        Frames(1);
        Assert.True(Open(GUIName.AlertDialog));
        Assert.Equal(Tr("safetysim.stage1.alert"), Shown(DynamicTextName.Alert));
        Assert.True(wireScript.GetComponent<AudioSource>().isPlaying);
        Vector3 stopped = yumbo.transform.position;
        Seconds(1);
        Assert.Equal(stopped, yumbo.transform.position);
        Input.Clear();

        // After 5 s and a 1 s fade to black the trainee is on foot before the outlined wire.
        Until(() => OnFoot, 7f);
        Assert.True(wire.GetComponent<Outline>().enabled);
        Assert.False(goal.activeSelf);
        Assert.Equal(humanTarget.position, humanPlayer.transform.position);
        Seconds(2.1f);
        Click(solutionButton);
        Frames(1);
        Assert.Equal(Tr("novr.safetysim1.solution"), Shown(DynamicTextName.SolutionContent));
        GUIManager.HideGUI(GUIName.SolutionBoard);
        Frames(1);
        Assert.False(wire.GetComponent<Outline>().enabled);
        Assert.False(solutionButton.activeSelf);

        // Board again: the button shows while the excavator is in view.
        Frames(1);
        Click(goInButton);
        Assert.Equal(Tr("choose.GoInExcavator"), Shown(DynamicTextName.Question_QuestionContent));
        OK();
        Until(() => !OnFoot, 2f);
        Assert.False(wireScript.GetComponent<AudioSource>().isPlaying);
        Assert.False(wire.activeSelf);
        Assert.True(goal.activeSelf);
        Assert.Equal(Vector3.zero, yumbo.transform.position);
        Assert.Equal(Tr("safetysim.stage1.gosafety"), Shown(DynamicTextName.Guide));

        Hold(Forward);
        Seconds(2.5f);
        Physics.Touch(yumbo, goal, true, "enter");
        Frames(1);
        Assert.True(Open(GUIName.FinishDialog));
        Assert.Equal(Tr("message.FinishTutorial"), Shown(DynamicTextName.FinishTitle));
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
        var manager = Manager<NoVRSafety3Manager>("yumbo", yumbo, "rope", rope, "sandBag", sandBag, "shovel", shovel,
            "yumboCamera", yumboCamera, "yumboController", yumboController, "humanPlayer", humanPlayer,
            "solutionButton", solutionButton, "sandBagScript", sandBag.AddComponent<SafetySim3.CheckColliderSandBag>(), "FadeImage", fade);
        Seconds(0.3f);
        Assert.True(rope.activeSelf);
        Assert.Equal(Tr("safetysim.stage3.guide"), Shown(DynamicTextName.Guide));
        Assert.False(shovel.GetComponent<Outline>().enabled);

        Physics.Touch(shovel, sandBag, true, "enter");
        sandBag.transform.position += Vector3.up;
        Seconds(3);
        Assert.InRange(yumbo.transform.position.x, -23.2f, -22.8f);
        Until(() => yumbo.transform.position.x <= -26.5f, 4f);
        Frames(1);
        Assert.False(rope.activeSelf);
        Assert.Equal(Tr("message.YumboFalling"), Shown(DynamicTextName.Guide));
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
        Seconds(2.1f);
        Assert.False(Open(GUIName.FinishDialog));
        Click(solutionButton);
        Frames(1);
        Assert.Equal(Tr("safetysim.stage3.solution"), Shown(DynamicTextName.SolutionContent));
        GUIManager.HideGUI(GUIName.SolutionBoard);
        Frames(1);
        Assert.True(Open(GUIName.FinishDialog));
        Assert.Equal(Tr("message.FinishTutorial"), Shown(DynamicTextName.FinishTitle));
        Assert.False(shovel.GetComponent<Outline>().enabled);
    }

    // ---- stage 4: reversing into the worker ----

    [Fact]
    public void Stage4ReverseIntoWorkerSolutionClearTheWorkerAndReverseSafely()
    {
        BuildSite(new Vector3(0, 0, -180), 180, new Vector3(10, 1.5f, -182), new Vector3(0, 0, -182));
        GameObject worker = Worker("Worker", new Vector3(3, 0, -170), "Instructor");
        Transform workerTarget = Go("WorkerTarget", new Vector3(0, 0, -188)).transform;
        Manager<NoVRSafety4Manager>("yumbo", yumbo, "worker", worker, "solutionButton", solutionButton, "workerTarget", workerTarget,
            "yumboCamera", yumboCamera, "yumboController", yumboController, "humanPlayer", humanPlayer, "TalkButton", talkButton,
            "GoInYumboButton", goInButton, "GoOutYumboButton", goOutButton, "choosePanel", choosePanel, "humanPlayerTarget", humanTarget, "FadeImage", fade);
        Frames(1);
        Assert.Equal(Tr("safetysim.stage4.GoStraight"), Shown(DynamicTextName.Guide));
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
        Assert.Equal(Tr("safetysim.stage6.alert_collision_worker"), Shown(DynamicTextName.Alert));
        Vector3 hit = yumbo.transform.position;
        Seconds(1);
        Assert.Equal(hit, yumbo.transform.position);
        Input.Clear();

        // The scene is reset and the worker outlined; the solution opens while the worker is in view.
        Until(() => Outlined(worker), 7f);
        Assert.Equal(new Vector3(0, 0, -180), yumbo.transform.position);
        Assert.Equal(new Vector3(3, 0, -170), worker.transform.position);
        Assert.False(Open(GUIName.AlertDialog) || Anim(worker, "IsFalling"));
        Assert.Equal(Tr("novr.stage2.guide.LookWorker"), Shown(DynamicTextName.Guide));
        Seconds(2.1f);
        Click(solutionButton);
        Frames(1);
        Assert.Equal(Tr("safetysim.stage4.solution"), Shown(DynamicTextName.SolutionContent));
        GUIManager.HideGUI(GUIName.SolutionBoard);
        Frames(1);
        Assert.False(Outlined(worker) || solutionButton.activeSelf);

        // Forward again, then get out: the worker goes back behind the machine.
        Hold(Forward);
        Until(() => Shown(DynamicTextName.Guide) == Tr("novr.stage2.guide.GoOutYumbo"), 10f);
        Input.Clear();
        Until(() => Anim(worker, "IsSitWorking"), 10f);
        Assert.Equal(-188f, worker.transform.position.z, 2);
        Click(goOutButton);
        Frames(1);
        Assert.Equal(Tr("choose.GoOutExcavator"), Shown(DynamicTextName.Question_QuestionContent));
        OK();
        Until(() => OnFoot, 2f);

        // On foot: tell the worker to leave, then board again.
        Assert.True(Outlined(worker));
        Seconds(2.1f);
        Click(talkButton);
        OK();
        Seconds(1);
        Assert.False(talkButton.activeSelf);
        Assert.True(worker.transform.position.z > -185f);
        Click(goInButton);
        Assert.Equal(Tr("choose.GoInExcavator"), Shown(DynamicTextName.Question_QuestionContent));
        OK();
        Until(() => !OnFoot, 1f);
        Seconds(2.1f);
        Assert.False(fade.enabled);
        Hold(Back);
        Until(() => Open(GUIName.FinishDialog), 30f);
        Assert.True(yumbo.transform.position.z < -195f);
        Assert.Equal(Tr("message.FinishTutorial"), Shown(DynamicTextName.FinishTitle));
        Assert.False(ex.canWorking);
    }
}
