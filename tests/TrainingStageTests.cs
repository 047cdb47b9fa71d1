using System;
using System.Collections.Generic;
using GardeLin;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The training stages (Ver1 1–2, Ver2 1–2) played through their managers, with the machine, bucket,
/// terrain and incident scripts as a stage scene holds them.
/// </summary>
public class TrainingStageTests : GameTest
{
    readonly Dictionary<GUIName, GameObject> panels = new Dictionary<GUIName, GameObject>();
    GameObject yumbo, tank, bucket, tip, bucketSoil, fallSoil, teeth, ground;
    Excavator ex;
    YumboColliderScript incidents;
    BucketShaveSoil shave;

    static GameObject Go(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f, string tag = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        if (tag != null) go.tag = tag;
        return go;
    }

    static GameObject Box(string name, GameObject parent, float x, float y, float z, float size, string tag = null, bool trigger = false)
    {
        GameObject go = Go(name, parent, x, y, z, tag);
        var box = go.AddComponent<BoxCollider>();
        box.size = Vector3.one * size;
        box.isTrigger = trigger;
        return go;
    }

    static void Touch(GameObject a, GameObject b, string phase = "enter", bool trigger = true) { Physics.Touch(a, b, trigger, phase); }

    static string Says(string key) { return MenuManager.Instance.GetText(key) ?? key; }

    static string Shown(DynamicTextName slot) { return GameObject.Find("Text" + slot).GetComponent<Text>().text; }

    bool Up(GUIName name) { return panels[name].activeSelf; }

    /// <summary>The stage's canvas: the dialogs (hidden) and a text slot for every name.</summary>
    void Hud()
    {
        foreach (GUIName name in new[] { GUIName.AlertDialog, GUIName.CompleteStepDialog, GUIName.FinishDialog, GUIName.GuideDialog })
        {
            GameObject panel = Go(name.ToString());
            panel.SetActive(false);
            panel.AddComponent<GUIComponent>().nameGUI = name;
            panels[name] = panel;
        }
        foreach (DynamicTextName slot in Enum.GetValues(typeof(DynamicTextName)))
        {
            GameObject text = Go("Text" + slot);
            text.AddComponent<Text>();
            text.AddComponent<DynamicText>().nameText = slot;
        }
    }

    /// <summary>
    /// The machine named Yumbo: its animator layers, sound, treads and probes, the track named "Tank
    /// Thread", and the bucket named bucketBody 5 ahead, whose tip sets the bucket angle; under the
    /// bucket its soil, the falling-soil effect and the digging teeth.
    /// </summary>
    void Machine(float x = 0f, float z = 0f)
    {
        yumbo = Box("Yumbo", null, x, 0f, z, 2f);
        var anim = yumbo.AddComponent<Animator>();
        foreach (string layer in new[] { "Base", "BigArm", "SmallArm", "Shovel", "GrappleOpen" })
            anim.AddLayer(layer, layer + "Speed", 1f, false);
        yumbo.AddComponent<AudioSource>();
        yumbo.AddComponent<Rigidbody>().useGravity = false;
        ex = yumbo.AddComponent<Excavator>();
        ex.clip = new AudioClip[8];
        for (int i = 0; i < 8; i++) ex.clip[i] = AudioClip.Create("clip" + i, 100, 1, 100, false);
        ex.TreadsL = Go("TreadsL", yumbo);
        ex.TreadsL.AddComponent<MeshRenderer>();
        ex.TreadsR = Go("TreadsR", yumbo);
        ex.TreadsR.AddComponent<MeshRenderer>();
        ex.pointHigh1 = Go("High1", yumbo);
        ex.pointHigh2 = Go("High2", yumbo);
        ex.pointHigh3 = Go("High3", yumbo);
        // Released on-screen sticks: a stick never touched reads as held every way (see the report for issue 4).
        ex.GetJoyStickValues("Fixed JoystickLeft", Vector2.zero, true);
        ex.GetJoyStickValues("Fixed JoystickRight", Vector2.zero, true);
        incidents = yumbo.AddComponent<YumboColliderScript>();
        tank = Box("Tank Thread", yumbo, 0f, -1f, 0f, 1f, "TankThread");

        bucket = Box("bucketBody", yumbo, 0f, 0f, 5f, 1f, "Shovel");
        Box("Lip", bucket, 0f, 0f, 0f, 0.5f);
        GameObject heel = Go("Heel", bucket);
        tip = Go("Tip", bucket, 0f, 0f, 0.5f);
        bucketSoil = Go("BucketSoil", bucket);
        bucketSoil.SetActive(false);
        fallSoil = Go("FallSoil", bucket);
        Go("Dust", fallSoil).AddComponent<ParticleSystem>();
        shave = bucket.AddComponent<BucketShaveSoil>();
        shave.bucketSoil = bucketSoil;
        shave.fallSoilParticle = fallSoil;
        shave.bucketPoint1 = heel;
        shave.bucketPoint2 = tip;
        shave.fallSoilPoint = Go("FallPoint", bucket, 0f, -1f, 0f);
        bucket.AddComponent<SetColliderBucket>();
        teeth = Box("Teeth", bucket, 0f, -0.5f, 0f, 0.3f, null, true);
        var terrainCheck = teeth.AddComponent<CheckTriggerWithTerrain>();
        teeth.AddComponent<ChangeIsDiggingWithTerrain>().checkTriggerTerrainScript = terrainCheck;
        ground = Box("Ground", null, 0f, -3f, 0f, 1f, "Terrain");
    }

    /// <summary>The bucket angle is the tip's height over the heel: below -0.3 closed, above 0.1 open.</summary>
    void Curl(float angle) { tip.transform.localPosition = new Vector3(0f, angle, 0.5f); }

    /// <summary>Drives the machine to (x, z) over n frames.</summary>
    void Drive(float x, float z, int n = 10)
    {
        Vector3 from = yumbo.transform.position, to = new Vector3(x, from.y, z);
        for (int i = 1; i <= n; i++)
        {
            yumbo.transform.position = Vector3.Lerp(from, to, (float)i / n);
            Frames(1);
        }
    }

    // ---- the step runner ----

    class FadeIn : NextStepCondition
    {
        readonly Image fade;
        public FadeIn(Image _fade) { fade = _fade; }
        public override bool CheckSuccess() { return WasFadedIn(fade, 1f); }
    }

    class Pause : NextStepCondition
    {
        public int checks;
        public override bool CheckSuccess() { checks++; return WaitForSeconds(0.5f); }
    }

    class Lesson : StageManager
    {
        public readonly List<string> said = new List<string>();
        public Image fade;
        public Pause pause = new Pause();

        void Start()
        {
            tutorialSteps.Add(new FadeIn(fade));
            tutorialSteps.Add(pause);
            tutorialSteps.Add(new SafetySim2.FadedOut(fade));
            OnFinish += () => said.Add("finish at " + Time.time.ToString("0.0"));
        }
    }

    [Fact]
    public void StepRunnerFadesInWaitsFadesOutThenFinishesOnce()
    {
        Image fade = Go("Fade").AddComponent<Image>();
        fade.enabled = false;
        var lesson = Add<Lesson>("Lesson", false);
        lesson.fade = fade;
        lesson.gameObject.SetActive(true);
        Assert.NotNull(SettingConfig.Instance.listSetting);

        Frames(26);
        Assert.True(fade.enabled);
        Assert.Equal(0.5f, fade.color.a, 2);
        Frames(26);
        Assert.Equal(1f, fade.color.a, 2);
        Assert.Equal(0, lesson.pause.checks);
        Frames(26);
        Assert.InRange(lesson.pause.checks, 25, 26);
        Frames(50);
        Assert.Equal(0.5f, fade.color.a, 1);
        Assert.Empty(lesson.said);
        Frames(60);
        Assert.False(fade.enabled);
        Assert.Single(lesson.said);
        Frames(50);
        Assert.Single(lesson.said);
    }

    // ---- Ver1 stage 1: dig and dump, then move the stones ----

    GameObject arrow, truck, truckSoil, stone, circle;

    Ver1Stage1Manager Stage1(int digs, int stones)
    {
        EngineLoop.BeginSceneLoad();
        Hud();
        Machine();
        arrow = Go("Arrow", yumbo, 0f, 3f, 0f);
        GameObject area = Box("DiggingArea", null, 0f, 0f, 30f, 8f, null, true);
        area.AddComponent<CheckDiggingArea>();
        truck = Go("Truck", null, 30f, 0f, 0f);
        GameObject pour = Go("Pour", truck);
        pour.AddComponent<ParticleSystem>();
        pour.SetActive(false);
        truck.AddComponent<TruckControl>().soilEffect = pour;
        GameObject dumper = Box("DumperCollider", truck, 0f, 2f, 0f, 4f, null, true);
        truckSoil = Go("TruckSoil", truck);
        truckSoil.SetActive(false);
        GameObject centre = Go("BucketCenter", bucket);
        centre.AddComponent<CapsuleCollider>().height = 1f;
        GameObject stoneArea = Go("StoneArea", null, -30f, 0f, 0f);
        GameObject moveArea = Go("MoveStoneArea", null, -30f, 0f, 40f);
        circle = Box("Circle", moveArea, 0f, 0f, 0f, 2f, null, true);
        stone = Box("Stone", null, -30f, 0f, 0f, 0.3f, "Stone");
        stone.AddComponent<Rigidbody>().useGravity = false;
        stone.AddComponent<StoneManage>();
        var stage = Go("Stage").AddComponent<Ver1Stage1Manager>();
        stage.arrow = arrow;
        stage.bucket = bucket;
        stage.bucketCenter = centre;
        stage.yumbo = yumbo;
        stage.dumperColliderGO = dumper;
        stage.truckSoil = truckSoil;
        stage.truck = truck;
        stage.diggingArea = area;
        stage.stoneArea = stoneArea;
        stage.stones = new[] { stone };
        stage.cricles = new[] { circle };
        stage.moveStoneArea = moveArea;
        stage.MAX_DUMPING_SOIL = digs;
        stage.MAX_MOVE_SOLID = stones;
        EngineLoop.EndSceneLoad();
        Frames(1);
        return stage;
    }

    /// <summary>Drives to the digging area, digs a bucketful there, drives to the truck and opens the bucket over it.</summary>
    void DigAndDump()
    {
        Drive(0f, 22f);
        Assert.False(arrow.activeSelf);
        Assert.Equal(Says("stage1.pour_soil_10_times"), Shown(DynamicTextName.Guide));
        Curl(-0.4f);
        Touch(teeth, ground);
        Touch(bucket, GameObject.Find("DiggingArea"), "stay");
        Frames(2);
        Assert.True(bucketSoil.activeSelf);
        Assert.Equal(Says("stage1.dumping_soil"), Shown(DynamicTextName.Guide));
        Touch(teeth, ground, "exit");
        Drive(30f, -5f);
        Assert.False(arrow.activeSelf);
        Curl(0.2f);
        Frames(1);
        Assert.False(bucketSoil.activeSelf);
        Assert.True(truck.GetComponent<TruckControl>().soilEffect.activeSelf);
        Curl(-0.4f);
    }

    [Fact]
    public void Ver1Stage1DigsAndDumpsIntoTheTruckThenLaysTheStoneInItsCircle()
    {
        Ver1Stage1Manager stage = Stage1(2, 1);
        Assert.Equal(-1f, ex.MAX__HIGH_YUMBO);
        Assert.Equal(Says("stage1.go_forward"), Shown(DynamicTextName.Guide));
        Assert.True(arrow.activeSelf);
        Assert.Equal(Quaternion.LookRotation(Vector3.forward) * Quaternion.Euler(90f, 0f, 180f), arrow.transform.rotation);

        DigAndDump();
        Assert.Equal(1.08f, truckSoil.transform.localScale.y, 3);
        Frames(31, 0.1f);
        Assert.True(Up(GUIName.CompleteStepDialog));
        Assert.Equal("1", Shown(DynamicTextName.NumberStepComplete));
        Assert.Equal("1", Shown(DynamicTextName.NumbertimeRemain));
        Frames(31, 0.1f);
        Assert.False(Up(GUIName.CompleteStepDialog));
        Assert.False(truck.GetComponent<TruckControl>().soilEffect.activeSelf);
        Assert.Equal(Says("stage1.go_forward"), Shown(DynamicTextName.Guide));

        DigAndDump();
        Assert.Equal(1.16f, truckSoil.transform.localScale.y, 3);
        Frames(62, 0.1f);
        Assert.Equal("2", Shown(DynamicTextName.NumberStepComplete));
        Assert.Equal(0, stage.numberSuccessStep);
        Assert.False(truck.activeSelf);
        Assert.Equal(Says("stage1.go_to_stone"), Shown(DynamicTextName.Guide));

        // The stone: shovel it up beside the stone area, carry it to the circle and open the bucket.
        Drive(-30f, -5f);
        Assert.Equal(Says("stage1.move_stone_goto_blue_area"), Shown(DynamicTextName.Guide));
        Frames(1);
        Assert.True(arrow.activeSelf);
        Drive(-30f, 35f, 200);
        Assert.Equal(new Vector3(-30f, 0f, 40f), stone.transform.position);
        Assert.Equal(50f, stone.GetComponent<Rigidbody>().drag);
        Assert.False(arrow.activeSelf);
        Curl(0.2f);
        stone.transform.position = new Vector3(-30f, -0.5f, 40f);
        Touch(stone, ground, "enter", false);
        Frames(31, 0.1f);
        Assert.Equal(Says("stage1.number_move_stone_success"), Shown(DynamicTextName.NumberSuccessStepTitle));
        Assert.Equal("1", Shown(DynamicTextName.NumberStepComplete));
        Assert.Equal("0", Shown(DynamicTextName.NumbertimeRemain));
        Assert.False(Up(GUIName.FinishDialog));
        Frames(31, 0.1f);
        Assert.False(Up(GUIName.CompleteStepDialog));
        Assert.True(Up(GUIName.FinishDialog));
        Assert.Equal(Says("message.FinishTutorial"), Shown(DynamicTextName.Guide));
        Assert.Equal(Says("notify.NumberDumps"), Shown(DynamicTextName.NumberDropTitle));
        Assert.Equal("0", Shown(DynamicTextName.NumberCollision));
        Assert.False(ex.canWorking);
    }

    [Fact]
    public void Ver1Stage1AlertsDiggingOutsideTheAreaAndStoneDroppedOnTheWayOrOutsideTheCircle()
    {
        Stage1(1, 1);
        Drive(0f, 10f);
        Touch(teeth, ground);
        Frames(2);
        Assert.True(Up(GUIName.AlertDialog));
        Assert.Equal(Says("stage1.alert_digging"), Shown(DynamicTextName.Alert));
        Frames(20);
        Assert.True(Up(GUIName.AlertDialog));
        Touch(teeth, ground, "exit");
        Frames(2);
        Assert.False(Up(GUIName.AlertDialog));
        Assert.Equal("", Shown(DynamicTextName.Alert));
        Assert.Equal(Says("stage1.go_forward"), Shown(DynamicTextName.Guide));

        DigAndDump();
        Frames(62, 0.1f);
        Drive(-30f, -5f);
        Frames(1);
        Drive(-30f, 10f, 80);
        Curl(0.2f);
        Touch(stone, ground, "enter", false);
        Frames(1);
        Assert.True(Up(GUIName.AlertDialog));
        Assert.Equal(Says("stage1.alert_stone_fall"), Shown(DynamicTextName.Alert));
        Curl(-0.4f);
        Touch(stone, ground, "exit", false);
        Frames(1);
        Assert.False(Up(GUIName.AlertDialog));

        Drive(-30f, 35f, 130);
        Curl(0.2f);
        stone.transform.position = new Vector3(-30f, -0.5f, 43f);
        Touch(stone, ground, "enter", false);
        Frames(40, 0.1f);
        Assert.Equal(Says("stage1.stone_fall_out_cricle"), Shown(DynamicTextName.Alert));
        Assert.False(Up(GUIName.CompleteStepDialog));
        stone.transform.position = new Vector3(-30f, -0.5f, 40f);
        Frames(31, 0.1f);
        Assert.False(Up(GUIName.AlertDialog));
        Assert.True(Up(GUIName.CompleteStepDialog));
    }

    // ---- Ver1 stage 2: flatten the terrain ----

    GameObject heap, selectOption;

    Ver1Stage2Manager Stage2()
    {
        LayerMask.SetLayer("Terrain", 8);
        EngineLoop.BeginSceneLoad();
        Hud();
        Machine();
        arrow = Go("Arrow", yumbo, 0f, 3f, 0f);
        GameObject target = Go("Target", null, 0f, 0f, 40f);
        var plane = Go("FlattenPlane", null, 0f, 0f, 40f).AddComponent<GeneratePlaneMesh>();
        plane.size = 4f;
        plane.gridSize = 4;
        heap = Box("Heap", null, 1.5f, 1f, 41.5f, 1.2f, "Terrain");
        heap.layer = 8;
        selectOption = Go("CheckSelectOption");
        var stage = Go("Stage").AddComponent<Ver1Stage2Manager>();
        stage.yumbo = yumbo;
        stage.target = target;
        stage.arrow = arrow;
        stage.planeMeshScript = plane;
        EngineLoop.EndSceneLoad();
        Frames(1);
        return stage;
    }

    [Fact]
    public void Ver1Stage2GuidesToTheTargetThenFinishesWhenNoSoilLiesUnderThePlane()
    {
        Stage2();
        Assert.Equal(Says("stage1.go_forward"), Shown(DynamicTextName.Guide));
        Assert.Equal(Says("stage2.infodetail.flatten_terrain"), Shown(DynamicTextName.InfoState));
        Assert.True(arrow.activeSelf);
        Drive(0f, 38f);
        Assert.False(arrow.activeSelf);
        Assert.Equal(Says("stage2.flatten_terrain"), Shown(DynamicTextName.Guide));

        // With a grid of 4 the plane's rays point up. The heap lies over 4 of its 25 vertices: 84 %, shown raised to 87 %, once 10 s have passed.
        Frames(39, 0.1f);
        Assert.Equal("", Shown(DynamicTextName.Percent));
        Frames(100, 0.1f);
        Assert.Equal("87%", Shown(DynamicTextName.Percent));
        Assert.False(Up(GUIName.FinishDialog));
        Assert.True(selectOption.activeSelf);

        // The blade pushes the heap off the plane.
        heap.transform.position = new Vector3(10f, 1f, 10f);
        Frames(50, 0.1f);
        Assert.Equal("100%", Shown(DynamicTextName.Percent));
        Assert.True(Up(GUIName.FinishDialog));
        Assert.Equal(Says("message.FinishTutorial"), Shown(DynamicTextName.Guide));
        Assert.Equal(Says("notify.NumberDumps"), Shown(DynamicTextName.NumberCollisonTitle));
        Assert.False(selectOption.activeSelf);
        Assert.False(ex.canWorking);
    }

    // ---- Ver2 stage 1: the travel course and the quiz ----

    QuestionManager quiz;
    GameObject rightAnswer, wrongAnswer;

    /// <summary>The question board (hidden) 10 ahead of the head: two answers, submit and done, gazeable on layer Question.</summary>
    GameObject Board()
    {
        LayerMask.SetLayer("Question", 9);
        GameObject board = Go("QuestionBoard");
        board.SetActive(false);
        quiz = board.AddComponent<QuestionManager>();
        quiz.questionContent = "ver2.stage2.question";
        GameObject report = Go("Report", board);
        report.AddComponent<TextMeshProUGUI>();
        report.AddComponent<DFTGames.Localization.LocalizeTM>();
        quiz.reportTxt = report;
        var answers = new List<AnswerButton>();
        float x = -3f;
        foreach (string name in new[] { "submit", "done", "right", "wrong" })
        {
            GameObject button = Box(name, Go(name + "Row", board), x += 2f, 0f, 10f, 1f);
            button.layer = 9;
            button.AddComponent<Image>();
            Go("Label", button).AddComponent<TextMeshProUGUI>();
            if (name == "submit") quiz.submitButton = button;
            else if (name == "done") quiz.doneButton = button;
            else answers.Add(new AnswerButton { answerName = DynamicTextName.Question_Answer1 + answers.Count, button = button, answerContent = name, isCorrectAnswer = name == "right" });
        }
        quiz.ListAnswer = answers.ToArray();
        rightAnswer = answers[0].button;
        wrongAnswer = answers[1].button;
        return board;
    }

    VrRig rig;
    GameObject[] goals;

    Ver2Stage1Manager Ver2Stage1()
    {
        EngineLoop.BeginSceneLoad();
        Hud();
        rig = new VrRig();
        Machine();
        GameObject front = Box("ForwardTankThread", yumbo, 0f, -1f, 1f, 1f);
        goals = new GameObject[6];
        for (int i = 0; i < goals.Length; i++)
        {
            goals[i] = Box("Goal" + i, null, 0f, 0f, 10f * i, 2f, null, true);
            if (i < 2) goals[i].AddComponent<CheckGotoGoal1>();
            else if (i < 5) goals[i].AddComponent<CheckDownBucket>();
            else goals[i].AddComponent<CheckGotoTarget>();
        }
        var stage = Go("Stage").AddComponent<Ver2Stage1Manager>();
        stage.yumbo = yumbo;
        stage.goal1 = goals[0];
        stage.goal12 = goals[1];
        stage.goal2 = goals[2];
        stage.goal3 = goals[3];
        stage.goal5 = goals[4];
        stage.target = goals[5];
        stage.questionBoard = Board();
        EngineLoop.EndSceneLoad();
        Frames(1);
        return stage;
    }

    ActiveWarningCircle WarningCircle()
    {
        GameObject go = Go("WarningCircle");
        go.SetActive(false);
        var circle = go.AddComponent<ActiveWarningCircle>();
        circle.fillFullImg = Go("Full", go).AddComponent<Image>();
        circle.fillFullImg.gameObject.SetActive(false);
        go.SetActive(true);
        return circle;
    }

    void Step(GameObject a, GameObject b, string percent, bool canGo, string nextGuide)
    {
        Touch(a, b);
        Frames(2);
        Assert.Equal(percent, Shown(DynamicTextName.Percent));
        Assert.Equal(canGo, ex.CanGoing);
        Assert.Equal(Says(nextGuide), Shown(DynamicTextName.Guide));
    }

    [Fact]
    public void Ver2Stage1RunsTheCourseStepByStepThenTheQuizAndAddsUpThePercentage()
    {
        Ver2Stage1();
        Assert.Equal("0 %", Shown(DynamicTextName.Percent));
        Assert.Equal(Says("ver2.stage1.message.goto_forward"), Shown(DynamicTextName.Guide));
        Step(tank, goals[0], "8 %", false, "ver2.stage1.message.down_bucket");
        Step(bucket, goals[2], "16 %", true, "ver2.stage1.message.goto_forward");
        Step(tank, goals[1], "24 %", false, "ver2.stage1.message.pull_up_bucket");
        Step(tank, goals[2], "24 %", false, "ver2.stage1.message.turn_toward_truck");
        Step(bucket, goals[3], "32 %", true, "ver2.stage1.message.goto_down");
        Step(tank, goals[4], "32 %", false, "ver2.stage1.message.goto_down");
        Step(GameObject.Find("ForwardTankThread"), goals[2], "40 %", true, "ver2.stage1.message.move_to_target");
        Step(tank, goals[5], "48 %", true, "ver2.stage1.message.goto_down");
        Assert.True(quiz.gameObject.activeSelf);

        // Each warning circle looked at adds 4, once.
        ActiveWarningCircle first = WarningCircle(), second = WarningCircle();
        first.CompleteFillWarningCircle();
        first.CompleteFillWarningCircle();
        second.CompleteFillWarningCircle();
        Frames(1);
        Assert.Equal("56 %", Shown(DynamicTextName.Percent));

        quiz.setChooseAnswer(rightAnswer);
        quiz.SubmitAnswer();
        Assert.Equal(Color.green, rightAnswer.GetComponent<Image>().color);
        Frames(1);
        Assert.False(Up(GUIName.FinishDialog));
        quiz.SubmitDone();
        Frames(2);
        Assert.False(quiz.gameObject.activeSelf);
        Assert.True(Up(GUIName.FinishDialog));
        Assert.Equal("72 %", Shown(DynamicTextName.Percent));
        Assert.Equal("72", Shown(DynamicTextName.NumberDump));
        Assert.Equal(Says("ver2.stage2.workevaluation"), Shown(DynamicTextName.NumberDrumTitle));
        Assert.Equal(Says("message.FinishTutorial"), Shown(DynamicTextName.Guide));
        Frames(5);
        Assert.Equal("72 %", Shown(DynamicTextName.Percent));
    }

    // ---- Ver2 stage 2: dig from the pile, dump three times, the gazed question and the evaluation ----

    GameObject pile, head;

    /// <summary>A bystander walking its path, who falls when the machine hits it.</summary>
    static HumanManage Bystander(string name, float x)
    {
        GameObject man = Box(name, null, x, 0f, 0f, 1f, "Worker");
        man.SetActive(false);
        man.AddComponent<AudioSource>();
        man.AddComponent<Animator>().AddParameter("isFall", AnimatorControllerParameterType.Bool);
        man.AddComponent<DG.Tweening.DOTweenPath>().wps.Add(new Vector3(x, 0f, 10f));
        var human = man.AddComponent<HumanManage>();
        human.scream = AudioClip.Create("scream", 100, 1, 100, false);
        man.SetActive(true);
        return human;
    }

    Ver2Stage2Manager Ver2Stage2()
    {
        EngineLoop.BeginSceneLoad();
        Hud();
        rig = new VrRig();
        head = rig.camera.gameObject;
        var gaze = head.AddComponent<QuestionRaycat>();
        gaze.questionSelectionBar = Go("Bar", head).AddComponent<Image>();
        Machine();
        bucket.AddComponent<DiggingDirPile>().scriptCheckCollisonDirPile = bucket.AddComponent<CheckCollisonDirPile>();
        pile = Box("DirtPile", null, 0f, 0f, 20f, 3f, "DirtPile", true);
        var shrink = pile.AddComponent<SetEffectDirtPile>();
        shrink.bucketScript = shave;
        shrink.ratio_scale = 0.1f;
        shrink.ratio_pos = 0.05f;
        truck = Go("Truck", null, 30f, 0f, 0f);
        GameObject pour = Go("Pour", truck);
        pour.AddComponent<ParticleSystem>();
        truck.AddComponent<TruckControl>().soilEffect = pour;
        truckSoil = Go("TruckSoil", truck);
        Go("Warning", truck, 0f, 3f, 0f, "FullFillWarningArea");
        var stage = Go("Stage").AddComponent<Ver2Stage2Manager>();
        stage.yumbo = yumbo;
        stage.dirtPile = pile;
        stage.truck = truck;
        stage.truckSoil = truckSoil;
        stage.dumperColliderGO = Box("DumperCollider", truck, 0f, 2f, 0f, 4f, null, true);
        stage.bucket = bucket;
        stage.questionBoard = Board();
        EngineLoop.EndSceneLoad();
        Frames(1);
        return stage;
    }

    /// <summary>Scoops a bucketful from the pile with the bucket open, curls it, and opens it over the truck.</summary>
    void ScoopAndDump()
    {
        Drive(0f, 15f);
        Curl(0.2f);
        Touch(bucket, pile);
        Touch(bucket, pile, "stay");
        Frames(2);
        Assert.True(bucketSoil.activeSelf);
        Assert.True(bucket.transform.Find("Lip").GetComponent<Collider>().isTrigger);
        Assert.Equal(Says("ver2.stage2.dumping_soil"), Shown(DynamicTextName.Guide));
        Curl(-0.4f);
        Touch(bucket, pile, "exit");
        Drive(30f, -5f);
        Assert.False(bucket.transform.Find("Lip").GetComponent<Collider>().isTrigger);
        Curl(0.2f);
        Frames(1);
        Assert.True(truckSoil.activeSelf);
        Curl(-0.4f);
    }

    void Gaze(GameObject item, int frames = 60)
    {
        head.transform.LookAt(item.transform.position);
        Frames(frames);
    }

    [Fact]
    public void Ver2Stage2DumpsThreeScoopsThenTakesTheGazedAnswerAndScoresTheWork()
    {
        Ver2Stage2();
        Assert.Equal(Says("ver2.stage2.digging_soil"), Shown(DynamicTextName.Guide));
        HumanManage worker = Bystander("Worker", 5f);
        for (int i = 0; i < 10; i++) WarningCircle().CompleteFillWarningCircle();

        for (int round = 1; round <= 3; round++)
        {
            ScoopAndDump();
            Assert.Equal(1f - 0.1f * round, pile.transform.localScale.z, 3);
            if (round == 1)
            {
                Touch(yumbo, worker.gameObject);
                Frames(1);
                Assert.True(worker.isFalling);
                Assert.Equal(Says("message.detect_collision"), Shown(DynamicTextName.Alert));
            }
            Frames(31, 0.1f);
            Assert.True(Up(GUIName.CompleteStepDialog));
            Assert.Equal(round.ToString(), Shown(DynamicTextName.NumberStepComplete));
            Assert.Equal((3 - round).ToString(), Shown(DynamicTextName.NumbertimeRemain));
            Frames(30, 0.1f);
            Assert.False(Up(GUIName.CompleteStepDialog));
            Assert.False(GameObject.Find("Warning"));
            Assert.False(truckSoil.activeSelf);
        }
        Assert.False(Up(GUIName.AlertDialog));
        Assert.True(quiz.gameObject.activeSelf);

        Gaze(rightAnswer);
        Assert.Equal(Color.blue, rightAnswer.GetComponent<Image>().color);
        Gaze(quiz.submitButton);
        Assert.True(quiz.doneButton.activeSelf);
        Assert.Equal(Says("ver2.stage2.message.answer_correct"), quiz.reportTxt.GetComponent<TextMeshProUGUI>().text);
        Assert.False(Up(GUIName.FinishDialog));
        Gaze(quiz.doneButton);
        Assert.True(Up(GUIName.FinishDialog));
        Assert.False(quiz.gameObject.activeSelf);
        // 10 circles * 3 - (1 collision + 1 worker hit) * 10.
        Assert.Equal("10", Shown(DynamicTextName.NumberDump));
        Assert.Equal("1", Shown(DynamicTextName.NumberCollision));
    }

    // ---- soil in the bucket ----

    class Ear : MonoBehaviour
    {
        public readonly List<object> heard = new List<object>();
        void Start() { this.RegisterListener(EventID.OnFallSoilSuccess, heard.Add); }
    }

    [Fact]
    public void BucketLoadsWhileDiggingSlowsTheMachineByLevelAndPostsWhenItEmptiesOverTheDumper()
    {
        SettingConfig.Instance.Init();
        ConfigControllerSetting.Instance.Init();
        EngineLoop.BeginSceneLoad();
        Machine();
        GameObject level2 = Box("Level2", bucket, 0f, -0.7f, 0f, 0.2f, null, true), level3 = Box("Level3", bucket, 0f, -0.9f, 0f, 0.2f, null, true);
        level2.AddComponent<CheckLevelDigging>().level = LevelDigging.Level2;
        level3.AddComponent<CheckLevelDigging>().level = LevelDigging.Level3;
        GameObject fence = Box("Fence", Go("Fences"), 5f, 0f, 5f, 1f, null, true);
        Box("DumperCollider", null, 30f, 2f, 0f, 4f, null, true);
        bucket.AddComponent<ShovelCollision>().bucketScript = shave;
        var ear = Go("Ear").AddComponent<Ear>();
        EngineLoop.EndSceneLoad();
        bucket.GetComponent<SetColliderBucket>().isChangeTrigger = true;
        Frames(1);
        float speed = ex.GetMoveSpeed();
        Collider lip = bucket.transform.Find("Lip").GetComponent<Collider>();

        Curl(-0.4f);
        Touch(teeth, ground);
        Frames(2);
        Assert.True(bucketSoil.activeSelf && shave.isShaveSoil);
        Assert.Equal(0.6f, ex.GetMoveSpeed(), 3);
        Touch(level2, ground, "stay");
        Frames(2);
        Assert.Equal(0.45f, ex.GetMoveSpeed(), 3);

        // At level 2 both tracks forward wait 1.5 s; at level 3 they stay locked.
        Input.SetJoystickButton(3, true);
        Input.SetJoystickButton(14, true);
        Frames(25, 0.04f);
        Assert.False(ex.canForLeft || ex.canForRight);
        Frames(15, 0.04f);
        Assert.True(ex.canForLeft && ex.canForRight);
        Touch(level3, ground, "stay");
        Frames(60, 0.04f);
        Assert.Equal(0.3f, ex.GetMoveSpeed(), 3);
        Assert.False(ex.canForLeft || ex.canForRight);
        Input.Clear();

        // Opened in the ground, the bucket keeps its load and turns its colliders to triggers, the fences solid.
        Curl(0.2f);
        Frames(2);
        Assert.True(bucketSoil.activeSelf);
        Assert.True(lip.isTrigger);
        Assert.False(fence.GetComponent<Collider>().isTrigger);
        Curl(-0.4f);
        Touch(teeth, ground, "exit");
        Touch(level2, ground, "exit");
        Touch(level3, ground, "exit");
        Frames(2);
        Assert.Equal(speed, ex.GetMoveSpeed());
        Assert.True(ex.canForLeft && ex.canForRight);
        Assert.False(lip.isTrigger);
        Assert.True(fence.GetComponent<Collider>().isTrigger);

        // Opened over the ground it drops the load without a word; over the dumper it posts.
        Curl(0.2f);
        Frames(1);
        Assert.False(bucketSoil.activeSelf);
        Assert.True(fallSoil.activeSelf && fallSoil.GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.Empty(ear.heard);
        Curl(-0.4f);
        Touch(teeth, ground);
        Frames(1);
        Touch(teeth, ground, "exit");
        Frames(1);
        Assert.True(bucketSoil.activeSelf);
        Drive(30f, -5f);
        Frames(1);
        Curl(0.2f);
        Frames(1);
        Assert.False(bucketSoil.activeSelf);
        Assert.Equal(new object[] { true }, ear.heard);

        // The blade's colliders let it sink into the ground on touching it, and hold it on the next contact.
        GameObject blade = Box("Blade", yumbo, 0f, -1f, -2f, 1f);
        blade.AddComponent<MeshCollider>();
        blade.AddComponent<FakeDigging>();
        Frames(1);
        Touch(blade, ground, "enter", false);
        Assert.True(blade.GetComponent<BoxCollider>().isTrigger && blade.GetComponent<MeshCollider>().isTrigger);
        Touch(blade, ground, "stay", false);
        Assert.False(blade.GetComponent<BoxCollider>().isTrigger || blade.GetComponent<MeshCollider>().isTrigger);
    }

    // ---- terrain ----

    [Fact]
    public void LoadedBucketDentsAndPaintsTheFieldAndBakesEveryThousandBrushes()
    {
        SettingConfig.Instance.Init();
        ConfigControllerSetting.Instance.Init();
        LayerMask.SetLayer("Terrain", 8);
        EngineLoop.BeginSceneLoad();
        Hud();
        Machine();
        GameObject field = Go("Field", null, 0f, -1f, 5f, "Terrain");
        field.layer = 8;
        var grid = field.AddComponent<GeneratePlaneMesh>();
        grid.size = 4f;
        grid.gridSize = 8;
        var dents = field.AddComponent<DeformableMesh>();
        field.AddComponent<MeshCollider>();
        // The brush prefab, as the scene's Resources hold it.
        GameObject resources = Go("Resources");
        resources.SetActive(false);
        Go("BrushEntity", Go("TexturePainter-Instances", resources)).AddComponent<SpriteRenderer>();
        var paint = Go("Painter").AddComponent<PaintingTexture>();
        paint.brushContainer = Go("Brushes");
        paint.canvasCam = Go("CanvasCamera").AddComponent<Camera>();
        paint.canvasCam.orthographicSize = 1f;
        paint.canvasTexture = new RenderTexture(8, 8, 0);
        paint.baseMaterial = new Material();
        GameObject edge = Box("Edge", bucket, 0f, -0.6f, 0f, 0.2f);
        var deformer = edge.AddComponent<PhysicsDeformer>();
        deformer.deformableMesh = dents;
        deformer.paintScript = paint;
        deformer.bucketScript = shave;
        deformer.collisionRadius = 1f;
        EngineLoop.EndSceneLoad();
        Frames(1);
        Assert.Same(paint.canvasTexture, paint.baseMaterial.mainTexture);
        Mesh mesh = field.GetComponent<MeshFilter>().mesh;
        int centre = 4 * 9 + 4;

        Curl(-0.4f);
        Touch(teeth, ground);
        Frames(1);
        Touch(edge, field, "enter", false);
        Frames(10);
        // Once per contact: the centre vertex sinks by 0.1, its neighbour 0.5 away by half that, the next not at all.
        Assert.Equal(-0.1f, mesh.vertices[centre].y, 4);
        Assert.Equal(-0.05f, mesh.vertices[centre + 1].y, 4);
        Assert.Equal(0f, mesh.vertices[centre + 2].y);
        // One brush where the bucket met the field (uv 0.5, 0.5), then five more while it rests there.
        Transform brushes = paint.brushContainer.transform;
        Assert.Equal(6, brushes.childCount);
        Assert.Equal(new Vector3(-0.5f, -0.5f, 0f), brushes.GetChild(0).localPosition);
        Assert.Equal(Color.grey, brushes.GetChild(0).GetComponent<SpriteRenderer>().color);

        for (int i = 0; brushes.childCount < 1000; i++)
        {
            paint.SetUVCoordCollider(new Vector2(0.001f * i, 0.25f));
            Frames(1);
        }
        Frames(10);
        Assert.Equal(0, brushes.childCount);
        var baked = Assert.IsType<Texture2D>(paint.baseMaterial.mainTexture);
        Assert.Equal(8, baked.width);
        paint.SetUVCoordCollider(new Vector2(0.9f, 0.9f));
        Frames(1);
        Assert.Equal(1, brushes.childCount);
    }

    static int Planes() { return Array.FindAll(UnityEngine.Object.FindObjectsOfType<GameObject>(), g => g.name == "DirtPlane(Clone)").Length; }

    [Fact]
    public void BladeOverTheFieldLaysAFlatDirtPlaneEveryTwentyFramesWhereItMoved()
    {
        LayerMask.SetLayer("Terrain", 8);
        EngineLoop.BeginSceneLoad();
        GameObject field = Box("Field", null, 0f, -1f, 0f, 10f, "Terrain");
        field.layer = 8;
        field.GetComponent<BoxCollider>().size = new Vector3(10f, 0f, 10f);
        GameObject prefabs = Go("Prefabs");
        prefabs.SetActive(false);
        GameObject blade = Go("Blade", null, 0f, -0.8f, 0f);
        var flat = blade.AddComponent<FlatDirt>();
        flat.dirtPlane = Go("DirtPlane", prefabs);
        flat.effect = Go("Dust", blade).AddComponent<ParticleSystem>();
        flat.ListEffectDropSoil = Go("DropSoil", blade);
        flat.ListEffectDropSoil.AddComponent<ParticleSystem>();
        flat.ListEffectDropSoil.SetActive(false);
        flat.MainTarget = Go("Main", blade, 0f, 0f, 0.5f);
        flat.CenterTarget = Go("Centre", blade);
        flat.RightTarget = Go("Right", blade, 0.5f, 0f, 0f);
        flat.LeftTarget = Go("Left", blade, -0.5f, 0f, 0f);
        foreach (Transform probe in blade.transform) probe.localRotation = Quaternion.Euler(-90f, 0f, 0f);
        EngineLoop.EndSceneLoad();

        Frames(19);
        Assert.Null(GameObject.Find("DirtPlane(Clone)"));
        Frames(1);
        GameObject laid = GameObject.Find("DirtPlane(Clone)");
        Assert.Equal(new Vector3(0f, -0.95f, 0.5f), laid.transform.position);
        Assert.Equal(new Vector3(0.2f, 1.59f, 0.09f), laid.transform.localScale);
        Assert.True(flat.effect.isPlaying && flat.ListEffectDropSoil.GetComponent<ParticleSystem>().isPlaying);
        Frames(20);
        Assert.Equal(1, Planes());
        blade.transform.position = new Vector3(1f, -0.8f, 0f);
        Frames(20);
        Assert.Equal(2, Planes());
        // Lifted over 0.4 above the field, it lays none.
        blade.transform.position = new Vector3(3f, 0f, 0f);
        Frames(20);
        Assert.Equal(2, Planes());
    }

    // ---- incidents ----

    [Fact]
    public void MachineCountsHitsOncePerSecondWarnsNearTheTruckFellsWhomItHitsAndKeepsItsTipOvers()
    {
        Stage2();
        GameObject cone = Box("Cone", null, 5f, 0f, 0f, 1f, "Traffic Cone"), truckTrigger = Box("TruckTrigger", null, -5f, 0f, 0f, 2f, "TruckTrigger", true);
        HumanManage man = Bystander("Man", 8f);
        man.gameObject.AddComponent<InvertLookat>();
        man.gameObject.AddComponent<FixPosAnimationCharactor>().fixPosY = 0.5f;
        GameObject worker = Box("Worker", null, -8f, 0f, 0f, 1f, "Worker");
        worker.SetActive(false);
        worker.AddComponent<Animator>().AddParameter("IsFalling", AnimatorControllerParameterType.Bool);
        worker.AddComponent<WorkerController>();
        worker.SetActive(true);
        Frames(1);

        Touch(yumbo, cone, "enter", false);
        Touch(yumbo, cone, "enter", false);
        Frames(20, 0.04f);
        Touch(yumbo, cone, "enter", false);
        Assert.Equal(1, incidents.totalCollision);
        Frames(10, 0.04f);
        Touch(yumbo, cone, "enter", false);
        Assert.Equal(2, incidents.totalCollision);

        Touch(yumbo, truckTrigger, "stay");
        Frames(1);
        Assert.True(Up(GUIName.AlertDialog) && ex.isCollison);
        Assert.Equal(Says("message.detect_collision_truck"), Shown(DynamicTextName.Alert));
        Assert.Same(ex.clip[7], yumbo.GetComponent<AudioSource>().clip);
        Touch(yumbo, truckTrigger, "exit");
        Frames(1);
        Assert.False(Up(GUIName.AlertDialog) || ex.isCollison);

        Frames(30, 0.04f);
        Touch(yumbo, man.gameObject);
        Touch(yumbo, worker);
        Touch(yumbo, man.gameObject);
        // The bystander counts once; the worker only falls.
        Assert.Equal(1, incidents.totalCollisionWorker);
        Assert.Equal(3, incidents.totalCollision);
        Assert.True(worker.GetComponent<Animator>().GetBool("IsFalling"));
        Vector3 facing = man.transform.forward;
        Frames(1);
        Assert.True(man.GetComponent<Animator>().GetBool("isFall"));
        Assert.Equal(facing, man.transform.forward);
        Assert.Same(man.scream, man.GetComponent<AudioSource>().clip);
        Frames(15, 0.04f);
        Assert.Equal(-0.5f, man.transform.position.y, 3);
        Frames(70, 0.04f);
        Assert.False(man.gameObject.activeSelf);

        // Tipped over: counted once and kept for the next run; the stage fails after 3 s.
        yumbo.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
        Frames(1);
        Assert.Equal(1, PlayerPrefs.GetInt("YumboDump"));
        Assert.Equal(Says("message.YumboFalling"), Shown(DynamicTextName.Guide));
        Assert.False(ex.canWorking);
        Frames(29, 0.1f);
        Assert.False(Up(GUIName.FinishDialog));
        Frames(2, 0.1f);
        Assert.True(Up(GUIName.FinishDialog));
        Assert.Equal(1, incidents.totalDump);
        Assert.Equal("1", Shown(DynamicTextName.NumberCollision));
        yumbo.transform.rotation = Quaternion.identity;
        var nextRun = yumbo.AddComponent<YumboColliderScript>();
        Frames(1);
        Assert.Equal(1, nextRun.totalDump);
    }

    // ---- guide arrows and trigger flags ----

    class Runner : MonoBehaviour
    {
        public NextStepCondition step;
        public bool done;
        void Update() { if (!done && step.CheckSuccess()) { step.OnComplete(); done = true; } }
    }

    static Quaternion Pointing(Vector3 from, Vector3 to) { return Quaternion.LookRotation(to - from) * Quaternion.Euler(90f, 0f, 180f); }

    [Fact]
    public void GoalPointArrowLeadsThroughTheThreeWaypointsInTurn()
    {
        var runner = Go("Stage").AddComponent<Runner>();
        GameObject volvo = Go("Volvo", null, 160f, -42.3f, -30f), arrow = Box("Arrow", volvo, 0f, 2f, 0f, 1f);
        arrow.SetActive(false);
        arrow.AddComponent<ArrowControl>().volvo = volvo;
        GameObject prefabs = Go("Prefabs");
        prefabs.SetActive(false);
        GameObject flag = Box("Flag", prefabs, 0f, 0f, 0f, 2f, "Target", true);
        Text guide = Go("Guide").AddComponent<Text>(), info = Go("Info").AddComponent<Text>();
        guide.gameObject.AddComponent<DFTGames.Localization.Localize>();
        info.gameObject.AddComponent<DFTGames.Localization.Localize>();
        runner.step = new GoToGoalPoint(volvo, guide, info, "step03", flag, arrow);
        runner.step.OnStart();
        Assert.Equal("message.step03_go_to_list_point", guide.GetComponent<DFTGames.Localization.Localize>().localizationKey);
        var points = new[] { new Vector3(160.33f, -42.3f, -17.4f), new Vector3(157.43f, -42.3f, -43.4f), new Vector3(164.86f, -42.3f, -17.4f) };
        foreach (Vector3 point in points)
        {
            Frames(2);
            GameObject target = GameObject.FindWithTag("Target");
            Assert.Equal(point, target.transform.position);
            Assert.Equal(Pointing(volvo.transform.position, point), arrow.transform.rotation);
            Assert.False(runner.done);
            Touch(arrow, target);
        }
        Frames(2);
        Assert.True(runner.done);
        Assert.False(arrow.activeSelf);
        Assert.Null(GameObject.FindWithTag("Target"));
    }

    [Fact]
    public void StageOneArrowPointsAtItsOwnMarkBobbingArrowLoopsAndFlagsRiseOnTheirTagsOrNames()
    {
        GameObject volvo = Go("Volvo", null, 0f, 0f, -10f), arrow = Box("Arrow", volvo, 0f, 2f, 0f, 1f);
        arrow.SetActive(false);
        var stageArrow = arrow.AddComponent<Stage1ArrowControl>();
        stageArrow.volvo = volvo;
        stageArrow.backBar = Go("Back", null, 0f, 1f, 2f);
        stageArrow.forwardBar = Go("Forward", null, 0f, 0f, 12f);
        stageArrow.leftBar = Go("Left", null, -3f, 0f, 0f);
        stageArrow.rightBar = Go("Right", null, 5f, 0f, 0f);
        arrow.SetActive(true);
        var bob = Go("Bob", null, 0f, 3f, 0f).AddComponent<ArrowMove>();
        bob.minPosYArrow = 2f;
        Frames(1);
        Assert.Equal(Pointing(volvo.transform.position, new Vector3(8f, 1f, 10f)), arrow.transform.rotation);
        Frames(24);
        Assert.Equal(2f, bob.transform.position.y, 3);
        Frames(1);
        Assert.Equal(3f, bob.transform.position.y, 3);

        GameObject thread = Box("Tank Thread", null, 0f, 0f, 0f, 1f), shovel = Box("Shovel", null, 0f, 0f, 0f, 1f, "Shovel");
        GameObject rock = Box("Rock", null, 0f, 0f, 0f, 1f), bed = Box("Bed", null, 0f, 0f, 0f, 1f, "PlaneSurface");
        var goal = Box("Goal", null, 0f, 0f, 0f, 1f, null, true).AddComponent<CheckGotoGoal>();
        var pick = Box("Pick", null, 0f, 0f, 0f, 1f, null, true).AddComponent<CheckCollisionShovel>();
        var area = Box("Area", null, 0f, 0f, 0f, 1f, null, true).AddComponent<CheckDiggingArea>();
        var down = Box("Down", null, 0f, 0f, 0f, 1f, null, true).AddComponent<CheckDownBucket>();
        var loaded = rock.AddComponent<RockControl>();
        Touch(shovel, goal.gameObject);
        Touch(thread, pick.gameObject);
        Touch(rock, Box("Ground", null, 0f, 0f, 0f, 1f, "Terrain"), "stay");
        Assert.False(goal.isGotoGoal || pick.wasPickUp || loaded.wasIntoPlaneTruck);
        Touch(thread, goal.gameObject);
        Touch(shovel, pick.gameObject);
        Touch(rock, bed, "stay");
        Assert.True(goal.isGotoGoal && pick.wasPickUp && loaded.wasIntoPlaneTruck);
        Touch(shovel, area.gameObject, "stay");
        Touch(shovel, down.gameObject);
        Assert.True(area.isDiggingArea && down.isDownBucket);
        Touch(shovel, area.gameObject, "exit");
        Touch(shovel, down.gameObject, "exit");
        Assert.False(area.isDiggingArea || down.isDownBucket);

        // The scene index is stored at 0 on the first run and read back on later ones.
        var index = Go("Index").AddComponent<Stage4Manage>();
        Frames(1);
        Assert.Equal(0, PlayerPrefs.GetInt("senceIndex", -1));
        PlayerPrefs.SetInt("senceIndex", 2);
        index = Go("Index2").AddComponent<Stage4Manage>();
        Frames(1);
        Assert.Equal(2, index.getSenceIndex());
    }
}
