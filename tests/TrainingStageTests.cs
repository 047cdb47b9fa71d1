/*
 * Builds each stage scene by hand. Hud adds the dialogs and one text slot per DynamicTextName,
 * Machine adds the excavator, bucket and probes, and Truck adds the dumper. Each stage helper
 * wires these to its manager between BeginSceneLoad and EndSceneLoad and then runs one frame. The
 * tests move the machine's transform frame by frame, fake contacts with Touch and set the bucket
 * angle with Curl. They read results from the dialog panels and text slots, where Shows compares a
 * slot with the localized text of a key. The instance fields hold the current scene's objects;
 * xUnit creates a new instance per test, so every test starts with empty fields.
 */
using System;
using System.Collections.Generic;
using GardeLin;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static DynamicTextName;
using static GUIName;

/// <summary>
/// The training stages (Ver1 1–2, Ver2 1–2) played through their managers, with the machine, bucket,
/// terrain and incident scripts as a stage scene holds them.
/// </summary>
public class TrainingStageTests : GameTest
{
    /// <summary>
    /// Filled by Hud and read by Up to tell whether a dialog is showing.
    /// </summary>
    readonly Dictionary<GUIName, GameObject> panels = new Dictionary<GUIName, GameObject>();
    GameObject yumbo, tank, bucket, tip, bucketSoil, fallSoil, teeth, ground, arrow, truck, truckSoil;
    Excavator ex;
    YumboColliderScript incidents;
    BucketShaveSoil shave;

    /// <summary>
    /// SetParent with false keeps local values, so x, y and z are relative to the parent when there
    /// is one.
    /// </summary>
    static GameObject Go(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f, string tag = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        if (tag != null) go.tag = tag;
        return go;
    }

    /// <summary>
    /// Adds a cube BoxCollider whose edge length is size. It is solid unless trigger is set.
    /// </summary>
    static GameObject Box(string name, GameObject parent, float x, float y, float z, float size, string tag = null, bool trigger = false)
    {
        GameObject go = Go(name, parent, x, y, z, tag);
        var box = go.AddComponent<BoxCollider>();
        box.size = Vector3.one * size;
        box.isTrigger = trigger;
        return go;
    }

    /// <summary>
    /// Returns the object so it can be hidden in the middle of an expression, which is how dialogs,
    /// soil and prefabs are built here.
    /// </summary>
    static GameObject Inactive(GameObject go) { go.SetActive(false); return go; }

    /// <summary>
    /// By default this fakes a trigger enter. Solid collisions pass trigger false.
    /// </summary>
    static void Touch(GameObject a, GameObject b, string phase = "enter", bool trigger = true) { Physics.Touch(a, b, trigger, phase); }

    /// <summary>
    /// Finds the slot by the name Hud gives it, which is "Text" followed by the enum name.
    /// </summary>
    static string Shown(DynamicTextName slot) { return GameObject.Find("Text" + slot).GetComponent<Text>().text; }

    /// <summary>The slot shows the key's text in the current language, or the text as it is.</summary>
    static void Shows(string keyOrText, DynamicTextName slot = Guide) { Assert.Equal(MenuManager.Instance.GetText(keyOrText) ?? keyOrText, Shown(slot)); }

    bool Up(GUIName name) { return panels[name].activeSelf; }

    /// <summary>The stage's canvas: the dialogs (hidden) and a text slot for every name.</summary>
    void Hud()
    {
        // Each dialog starts inactive. Its GUIComponent's nameGUI ties the panel to its GUIName.
        foreach (GUIName name in new[] { AlertDialog, CompleteStepDialog, FinishDialog, GuideDialog })
            (panels[name] = Inactive(Go(name.ToString()))).AddComponent<GUIComponent>().nameGUI = name;
        // Creates one slot for every enum value, so any slot a manager writes to exists.
        foreach (DynamicTextName slot in Enum.GetValues(typeof(DynamicTextName)))
        {
            GameObject text = Go("Text" + slot);
            text.AddComponent<Text>();
            text.AddComponent<DynamicText>().nameText = slot;
        }
    }

    /// <summary>
    /// The machine named Yumbo (animator layers, sound, treads, probes), its track named "Tank Thread",
    /// the guide arrow over it, and the bucket named bucketBody 5 ahead, whose tip sets the bucket angle;
    /// under the bucket its soil, the falling-soil effect and the digging teeth. The ground is apart.
    /// </summary>
    void Machine()
    {
        // A box with edge 2 at the origin. The track, arrow and bucket are its children, so they
        // move with it when Drive moves it.
        yumbo = Box("Yumbo", null, 0f, 0f, 0f, 2f);
        var anim = yumbo.AddComponent<Animator>();
        // Each layer gets a speed parameter named after it, for example BigArmSpeed.
        foreach (string layer in new[] { "Base", "BigArm", "SmallArm", "Shovel", "GrappleOpen" })
            anim.AddLayer(layer, layer + "Speed", 1f, false);
        yumbo.AddComponent<AudioSource>();
        yumbo.AddComponent<Rigidbody>().useGravity = false;
        ex = yumbo.AddComponent<Excavator>();
        // Eight short clips. The incident test expects clip[7] to be loaded while the machine
        // stays in the truck trigger.
        ex.clip = new AudioClip[8];
        for (int i = 0; i < 8; i++) ex.clip[i] = AudioClip.Create("clip" + i, 100, 1, 100, false);
        (ex.TreadsL = Go("TreadsL", yumbo)).AddComponent<MeshRenderer>();
        (ex.TreadsR = Go("TreadsR", yumbo)).AddComponent<MeshRenderer>();
        // All three height points share a single object placed at the machine's origin.
        ex.pointHigh1 = ex.pointHigh2 = ex.pointHigh3 = Go("High", yumbo);
        incidents = yumbo.AddComponent<YumboColliderScript>();
        // The track box sits 1 below the machine and carries the TankThread tag. The Ver2 course
        // touches goals with it.
        tank = Box("Tank Thread", yumbo, 0f, -1f, 0f, 1f, "TankThread");
        arrow = Go("Arrow", yumbo, 0f, 3f, 0f);

        // The bucket sits 5 ahead (z 5) and is tagged Shovel. Its Lip child is the collider the
        // tests watch turn into a trigger while the bucket is loaded.
        bucket = Box("bucketBody", yumbo, 0f, 0f, 5f, 1f, "Shovel");
        Box("Lip", bucket, 0f, 0f, 0f, 0.5f);
        // Tip sits 0.5 ahead of the heel, and Curl changes only its y.
        tip = Go("Tip", bucket, 0f, 0f, 0.5f);
        // Hidden at first. Showing it is how the tests see a loaded bucket.
        bucketSoil = Inactive(Go("BucketSoil", bucket));
        fallSoil = Go("FallSoil", bucket);
        Go("Dust", fallSoil).AddComponent<ParticleSystem>();
        shave = bucket.AddComponent<BucketShaveSoil>();
        shave.bucketSoil = bucketSoil;
        shave.fallSoilParticle = fallSoil;
        shave.bucketPoint1 = Go("Heel", bucket);
        shave.bucketPoint2 = tip;
        shave.fallSoilPoint = Go("FallPoint", bucket, 0f, -1f, 0f);
        bucket.AddComponent<SetColliderBucket>();
        // A trigger 0.5 under the bucket. Its contact with ground goes through the
        // CheckTriggerWithTerrain it is given.
        teeth = Box("Teeth", bucket, 0f, -0.5f, 0f, 0.3f, null, true);
        teeth.AddComponent<ChangeIsDiggingWithTerrain>().checkTriggerTerrainScript = teeth.AddComponent<CheckTriggerWithTerrain>();
        // A separate object 3 below, tagged Terrain, so it does not move with the machine.
        ground = Box("Ground", null, 0f, -3f, 0f, 1f, "Terrain");
    }

    /// <summary>The truck at (30, 0, 0): its pouring effect, its soil (hidden) and its dumper collider.</summary>
    GameObject Truck()
    {
        truck = Go("Truck", null, 30f, 0f, 0f);
        GameObject pour = Inactive(Go("Pour", truck));
        pour.AddComponent<ParticleSystem>();
        truck.AddComponent<TruckControl>().soilEffect = pour;
        truckSoil = Inactive(Go("TruckSoil", truck));
        // The dumper trigger sits 2 above the truck with edge 4, which spans x 28 to 32 around the
        // truck. Stages receive it as dumperColliderGO.
        return Box("DumperCollider", truck, 0f, 2f, 0f, 4f, null, true);
    }

    /// <summary>The bucket angle is the tip's height over the heel: below -0.3 closed, above 0.1 open.</summary>
    void Curl(float angle) { tip.transform.localPosition = new Vector3(0f, angle, 0.5f); }

    /// <summary>Drives the machine to (x, z) over n frames.</summary>
    void Drive(float x, float z, int n = 10)
    {
        // y is kept, so only x and z change.
        Vector3 from = yumbo.transform.position, to = new Vector3(x, from.y, z);
        for (int i = 1; i <= n; i++)
        {
            // Moves 1/n of the way each frame and ends exactly on the target. For example, n 10
            // from z 0 to 22 moves 2.2 per frame.
            yumbo.transform.position = Vector3.Lerp(from, to, (float)i / n);
            Frames(1);
        }
    }

    /// <summary>
    /// The arrow rotation the tests expect: the look rotation toward to, followed by the fixed
    /// Euler(90, 0, 180) turn.
    /// </summary>
    static Quaternion Pointing(Vector3 from, Vector3 to) { return Quaternion.LookRotation(to - from) * Quaternion.Euler(90f, 0f, 180f); }

    // ---- the step runner ----

    class FadeIn : NextStepCondition
    {
        readonly Image fade;
        public FadeIn(Image _fade) { fade = _fade; }
        /// <summary>
        /// Passes through WasFadedIn with a duration of 1. The test expects alpha 0.5 after 26
        /// frames and 1 after 52.
        /// </summary>
        public override bool CheckSuccess() { return WasFadedIn(fade, 1f); }
    }

    class Pause : NextStepCondition
    {
        public int checks;
        /// <summary>
        /// Counts the polls so the test can see when the runner reaches this step and how often it
        /// checks.
        /// </summary>
        public override bool CheckSuccess() { checks++; return WaitForSeconds(0.5f); }
    }

    class Lesson : StageManager
    {
        /// <summary>
        /// The number of times OnFinish has fired. It must reach 1 and stay at 1.
        /// </summary>
        public int finished;
        public Image fade;
        public Pause pause = new Pause();

        /// <summary>
        /// Steps run in the order added: fade in, pause, fade out. OnFinish is hooked before the
        /// run can end.
        /// </summary>
        void Start()
        {
            tutorialSteps.Add(new FadeIn(fade));
            tutorialSteps.Add(pause);
            tutorialSteps.Add(new SafetySim2.FadedOut(fade));
            OnFinish += () => finished++;
        }
    }

    [Fact]
    public void StepRunnerFadesInWaitsFadesOutThenFinishesOnce()
    {
        Image fade = Go("Fade").AddComponent<Image>();
        // Starts disabled. The fade-in step is expected to enable it.
        fade.enabled = false;
        // Created inactive so fade can be assigned before Start builds the steps.
        var lesson = Add<Lesson>("Lesson", false);
        lesson.fade = fade;
        lesson.gameObject.SetActive(true);

        // Halfway through the fade-in: enabled, with alpha 0.5.
        Frames(26);
        Assert.True(fade.enabled);
        Assert.Equal(0.5f, fade.color.a, 2);
        Frames(26);
        Assert.Equal(1f, fade.color.a, 2);
        // The pause is never polled while the fade-in is still the current step.
        Assert.Equal(0, lesson.pause.checks);
        Frames(26);
        // Once the pause is current it is polled about once per frame: 25 or 26 times, depending
        // on the frame on which the fade-in finished.
        Assert.InRange(lesson.pause.checks, 25, 26);
        Frames(50);
        Assert.Equal(0.5f, fade.color.a, 1);
        // Partway through the fade-out, with alpha near 0.5, and not finished yet.
        Assert.Equal(0, lesson.finished);
        Frames(60);
        // After the fade-out the image is disabled and OnFinish has fired once. Fifty more frames
        // show it does not fire a second time.
        Assert.False(fade.enabled);
        Assert.Equal(1, lesson.finished);
        Frames(50);
        Assert.Equal(1, lesson.finished);
    }

    // ---- Ver1 stage 1: dig and dump, then move the stone ----

    GameObject stone;

    /// <summary>
    /// The digging area is a trigger at z 30 with edge 8, spanning z 26 to 34. Stones start at x
    /// -30, and the circle sits at (-30, 0, 40). The limits below end the stage after two dumps and
    /// one stone move.
    /// </summary>
    Ver1Stage1Manager Stage1()
    {
        EngineLoop.BeginSceneLoad();
        Hud();
        Machine();
        var stage = Go("Stage").AddComponent<Ver1Stage1Manager>();
        stage.arrow = arrow;
        stage.bucket = bucket;
        stage.yumbo = yumbo;
        stage.dumperColliderGO = Truck();
        stage.truckSoil = truckSoil;
        stage.truck = truck;
        (stage.diggingArea = Box("DiggingArea", null, 0f, 0f, 30f, 8f, null, true)).AddComponent<CheckDiggingArea>();
        (stage.bucketCenter = Go("BucketCenter", bucket)).AddComponent<CapsuleCollider>().height = 1f;
        // Stone work happens at x -30: the stone starts at z 0, and its circle area is at z 40.
        stage.stoneArea = Go("StoneArea", null, -30f, 0f, 0f);
        stage.moveStoneArea = Go("MoveStoneArea", null, -30f, 0f, 40f);
        stage.cricles = new[] { Box("Circle", stage.moveStoneArea, 0f, 0f, 0f, 2f, null, true) };
        // Gravity is off, so the stone moves only where the test or the scripts put it.
        stone = Box("Stone", null, -30f, 0f, 0f, 0.3f, "Stone");
        stone.AddComponent<Rigidbody>().useGravity = false;
        stone.AddComponent<StoneManage>();
        stage.stones = new[] { stone };
        // Two dumps and one stone move complete the stage.
        stage.MAX_DUMPING_SOIL = 2;
        stage.MAX_MOVE_SOLID = 1;
        EngineLoop.EndSceneLoad();
        Frames(1);
        return stage;
    }

    /// <summary>Drives to the digging area, digs a bucketful there, drives to the truck and opens the bucket over it.</summary>
    void DigAndDump()
    {
        // At z 22 the bucket is at 27, inside the area's z 26 to 34. Arriving there hides the
        // arrow.
        Drive(0f, 22f);
        Assert.False(arrow.activeSelf);
        Shows("stage1.pour_soil_10_times");
        // With the bucket closed (tip 0.4 under the heel), the teeth on the ground and the bucket
        // staying in the area, the bucket shows its load within two frames.
        Curl(-0.4f);
        Touch(teeth, ground);
        Touch(bucket, GameObject.Find("DiggingArea"), "stay");
        Frames(2);
        Assert.True(bucketSoil.activeSelf);
        Shows("stage1.dumping_soil");
        Touch(teeth, ground, "exit");
        // At (30, -5) the bucket is at (30, 0, 0), the truck's spot. Opening the bucket there
        // empties it and starts the truck's pour effect.
        Drive(30f, -5f);
        Assert.False(arrow.activeSelf);
        Curl(0.2f);
        Frames(1);
        Assert.False(bucketSoil.activeSelf);
        Assert.True(truck.GetComponent<TruckControl>().soilEffect.activeSelf);
        Curl(-0.4f);
    }

    /// <summary>
    /// Opens the bucket and puts the stone 0.5 below it with a solid ground contact, which reads as
    /// the stone falling out at z.
    /// </summary>
    void DropStone(float z)
    {
        Curl(0.2f);
        stone.transform.position = new Vector3(-30f, -0.5f, z);
        Touch(stone, ground, "enter", false);
    }

    [Fact]
    public void Ver1Stage1DigsAndDumpsIntoTheTruckThenLaysTheStoneInItsCircle()
    {
        Ver1Stage1Manager stage = Stage1();
        // The stage manager is expected to have set MAX__HIGH_YUMBO to -1 once it has started.
        Assert.Equal(-1f, ex.MAX__HIGH_YUMBO);
        Shows("stage1.go_forward");
        Assert.True(arrow.activeSelf);
        // Before moving, the arrow points straight ahead from the origin.
        Assert.Equal(Pointing(Vector3.zero, Vector3.forward), arrow.transform.rotation);

        // Digging short of the area raises the alert while it lasts.
        Drive(0f, 10f);
        Touch(teeth, ground);
        // The bucket is at z 15, outside z 26 to 34. Twenty frames of digging there raise the
        // alert, and lifting the teeth clears it.
        Frames(20);
        Assert.True(Up(AlertDialog));
        Shows("stage1.alert_digging", Alert);
        Touch(teeth, ground, "exit");
        Frames(2);
        Assert.False(Up(AlertDialog));
        Shows("stage1.go_forward");

        DigAndDump();
        // Each dump raises the truck soil's y scale by 0.08, so it reads 1.08 after the first and
        // 1.16 after the second.
        Assert.Equal(1.08f, truckSoil.transform.localScale.y, 3);
        // Thirty-one frames of 0.1 pass 3. The step dialog then shows one step done and one
        // remaining.
        Frames(31, 0.1f);
        Assert.True(Up(CompleteStepDialog));
        Shows("1", NumberStepComplete);
        Shows("1", NumbertimeRemain);
        // Another 31 frames close the dialog and stop the pour.
        Frames(31, 0.1f);
        Assert.False(Up(CompleteStepDialog) || truck.GetComponent<TruckControl>().soilEffect.activeSelf);
        Shows("stage1.go_forward");
        DigAndDump();
        Assert.Equal(1.16f, truckSoil.transform.localScale.y, 3);
        // After the second dump: two steps done, the counter back at 0 for the stone part, and the
        // truck hidden.
        Frames(62, 0.1f);
        Shows("2", NumberStepComplete);
        Assert.Equal(0, stage.numberSuccessStep);
        Assert.False(truck.activeSelf);
        Shows("stage1.go_to_stone");

        // The stone: shovelled up at the stone area, carried in the closed bucket, dropped on the way
        // (alert), picked up again, dropped beside the circle (alert, not counted), then rolled into it.
        Drive(-30f, -5f);
        Shows("stage1.move_stone_goto_blue_area");
        Frames(1);
        Assert.True(arrow.activeSelf);
        // Eighty frames cover 15 along z. The stone rides where the bucket is, 5 ahead of the
        // machine, with drag 50.
        Drive(-30f, 10f, 80);
        Assert.Equal(new Vector3(-30f, 0f, 15f), stone.transform.position);
        Assert.Equal(50f, stone.GetComponent<Rigidbody>().drag);
        DropStone(15f);
        Frames(1);
        Shows("stage1.alert_stone_fall", Alert);
        Curl(-0.4f);
        // Closing the bucket at the stone's spot and lifting the stone off the ground clears the
        // fall alert.
        stone.transform.position = new Vector3(-30f, 0f, 15f);
        Touch(stone, ground, "exit", false);
        Frames(1);
        Assert.False(Up(AlertDialog));
        // At z 35 the bucket is at 40, over the circle, so the arrow is hidden.
        Drive(-30f, 35f, 130);
        Assert.False(arrow.activeSelf);
        // The circle box spans z 39 to 41, so a stone dropped at 43 lands outside it. The alert
        // says so, and nothing is counted.
        DropStone(43f);
        Frames(40, 0.1f);
        Shows("stage1.stone_fall_out_cricle", Alert);
        Assert.False(Up(CompleteStepDialog));
        // Once the stone is inside the circle, it counts after about 3: one move done and none
        // remaining.
        stone.transform.position = new Vector3(-30f, -0.5f, 40f);
        Frames(31, 0.1f);
        Assert.False(Up(AlertDialog));
        Shows("stage1.number_move_stone_success", NumberSuccessStepTitle);
        Shows("1", NumberStepComplete);
        Shows("0", NumbertimeRemain);
        Assert.False(Up(FinishDialog));
        // Three later the finish dialog replaces the step dialog, and the machine stops working.
        Frames(31, 0.1f);
        Assert.False(Up(CompleteStepDialog));
        Assert.True(Up(FinishDialog));
        Shows("message.FinishTutorial");
        Shows("notify.NumberDumps", NumberDropTitle);
        Shows("0", NumberCollision);
        Assert.False(ex.canWorking);
    }

    // ---- Ver1 stage 2: flatten the terrain ----

    GameObject heap;

    /// <summary>
    /// Terrain is layer 8 for the plane's rays. The heap, with edge 1.2 at (1.5, 1, 41.5), spans x
    /// 0.9 to 2.1 and z 40.9 to 42.1 over the plane at z 40.
    /// </summary>
    Ver1Stage2Manager Stage2()
    {
        LayerMask.SetLayer("Terrain", 8);
        EngineLoop.BeginSceneLoad();
        Hud();
        Machine();
        var plane = Go("FlattenPlane", null, 0f, 0f, 40f).AddComponent<GeneratePlaneMesh>();
        plane.size = 4f;
        plane.gridSize = 4;
        heap = Box("Heap", null, 1.5f, 1f, 41.5f, 1.2f, "Terrain");
        heap.layer = 8;
        // Expected to be destroyed when the stage finishes.
        Go("CheckSelectOption");
        var stage = Go("Stage").AddComponent<Ver1Stage2Manager>();
        stage.yumbo = yumbo;
        stage.target = Go("Target", null, 0f, 0f, 40f);
        stage.arrow = arrow;
        stage.planeMeshScript = plane;
        EngineLoop.EndSceneLoad();
        Frames(1);
        return stage;
    }

    [Fact]
    public void Ver1Stage2GuidesToTheTargetThenFinishesWhenNoSoilLiesOverThePlane()
    {
        Stage2();
        Shows("stage1.go_forward");
        Shows("stage2.infodetail.flatten_terrain", InfoState);
        Assert.True(arrow.activeSelf);
        // Reaching z 38 hides the arrow and switches the guide to flattening.
        Drive(0f, 38f);
        Assert.False(arrow.activeSelf);
        Shows("stage2.flatten_terrain");

        // With a grid of 4 the plane's rays point up. The heap lies over 4 of its 25 vertices: 84 %,
        // shown raised to 87 %, once 10 s have passed.
        Frames(39, 0.1f);
        // Before the first result the percent slot is still empty.
        Shows("", Percent);
        Frames(100, 0.1f);
        Shows("87%", Percent);
        Assert.False(Up(FinishDialog));

        // The blade pushes the heap off the plane.
        heap.transform.position = new Vector3(10f, 1f, 10f);
        // With no soil over the plane, the next result reads 100 % and brings up the finish
        // dialog.
        Frames(50, 0.1f);
        Shows("100%", Percent);
        Assert.True(Up(FinishDialog));
        Shows("message.FinishTutorial");
        Shows("notify.NumberDumps", NumberCollisonTitle);
        Assert.Null(GameObject.Find("CheckSelectOption"));
        Assert.False(ex.canWorking);
    }

    // ---- Ver2 stage 1: the travel course and the quiz ----

    QuestionManager quiz;
    GameObject rightAnswer;

    /// <summary>The question board (hidden) 10 ahead of the head: submit, done and two answers, gazeable on layer Question.</summary>
    GameObject Board()
    {
        // Every button goes on layer 9, named Question.
        LayerMask.SetLayer("Question", 9);
        GameObject board = Inactive(Go("QuestionBoard"));
        quiz = board.AddComponent<QuestionManager>();
        quiz.reportTxt = Go("Report", board);
        quiz.reportTxt.AddComponent<TextMeshProUGUI>();
        quiz.reportTxt.AddComponent<DFTGames.Localization.LocalizeTM>();
        var answers = new List<AnswerButton>();
        float x = -3f;
        foreach (string name in new[] { "submit", "done", "right", "wrong" })
        {
            // Each x += 2 places the four buttons at -1, 1, 3 and 5, each in its own row object,
            // all 10 ahead.
            GameObject button = Box(name, Go(name + "Row", board), x += 2f, 0f, 10f, 1f);
            button.layer = 9;
            button.AddComponent<Image>();
            Go("Label", button).AddComponent<TextMeshProUGUI>();
            // Answers are named counting up from Question_Answer1. Only the one called right is
            // correct.
            if (name == "submit") quiz.submitButton = button;
            else if (name == "done") quiz.doneButton = button;
            else answers.Add(new AnswerButton { answerName = Question_Answer1 + answers.Count, button = button, answerContent = name, isCorrectAnswer = name == "right" });
        }
        quiz.ListAnswer = answers.ToArray();
        // The first answer added, which is the correct one.
        rightAnswer = answers[0].button;
        return board;
    }

    VrRig rig;
    GameObject[] goals;

    /// <summary>
    /// Six trigger goals are spaced 10 apart along z: two CheckGotoGoal1, three CheckDownBucket and
    /// one CheckGotoTarget. The manager receives them in the order goal1, goal12, goal2, goal3,
    /// goal5, target.
    /// </summary>
    void Ver2Stage1()
    {
        EngineLoop.BeginSceneLoad();
        Hud();
        rig = new VrRig();
        Machine();
        // Sits 1 ahead of the track. One course step needs this part to touch its goal.
        Box("ForwardTankThread", yumbo, 0f, -1f, 1f, 1f);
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
    }

    /// <summary>
    /// Built inactive so fillFullImg is set before the circle activates.
    /// </summary>
    ActiveWarningCircle WarningCircle()
    {
        GameObject go = Inactive(Go("WarningCircle"));
        var circle = go.AddComponent<ActiveWarningCircle>();
        circle.fillFullImg = Inactive(Go("Full", go)).AddComponent<Image>();
        go.SetActive(true);
        return circle;
    }

    /// <summary>
    /// Touches, waits two frames, then checks the percent, whether the machine may go, and the next
    /// guide.
    /// </summary>
    void Step(GameObject a, GameObject b, string percent, bool canGo, string nextGuide)
    {
        Touch(a, b);
        Frames(2);
        Shows(percent, Percent);
        Assert.Equal(canGo, ex.CanGoing);
        Shows(nextGuide);
    }

    [Fact]
    public void Ver2Stage1RunsTheCourseStepByStepThenTheQuizAndAddsUpThePercentage()
    {
        Ver2Stage1();
        Shows("0 %", Percent);
        Shows("ver2.stage1.message.goto_forward");
        // Each counted step adds 8, from 0 to 48. The two touches that leave the percent unchanged
        // still move the guide on.
        Step(tank, goals[0], "8 %", false, "ver2.stage1.message.down_bucket");
        Step(bucket, goals[2], "16 %", true, "ver2.stage1.message.goto_forward");
        Step(tank, goals[1], "24 %", false, "ver2.stage1.message.pull_up_bucket");
        Step(tank, goals[2], "24 %", false, "ver2.stage1.message.turn_toward_truck");
        Step(bucket, goals[3], "32 %", true, "ver2.stage1.message.goto_down");
        Step(tank, goals[4], "32 %", false, "ver2.stage1.message.goto_down");
        Step(GameObject.Find("ForwardTankThread"), goals[2], "40 %", true, "ver2.stage1.message.move_to_target");
        Step(tank, goals[5], "48 %", true, "ver2.stage1.message.goto_down");
        // Reaching the target brings up the quiz board.
        Assert.True(quiz.gameObject.activeSelf);

        // Each warning circle looked at adds 4, once.
        ActiveWarningCircle first = WarningCircle();
        first.CompleteFillWarningCircle();
        // The second fill of the same circle adds nothing. A new circle adds 4: 48 + 4 + 4 = 56.
        first.CompleteFillWarningCircle();
        WarningCircle().CompleteFillWarningCircle();
        Frames(1);
        Shows("56 %", Percent);

        quiz.setChooseAnswer(rightAnswer);
        // Submitting the right answer turns it green. The finish waits for Done.
        quiz.SubmitAnswer();
        Assert.Equal(Color.green, rightAnswer.GetComponent<Image>().color);
        Frames(1);
        Assert.False(Up(FinishDialog));
        quiz.SubmitDone();
        Frames(2);
        Assert.False(quiz.gameObject.activeSelf);
        Assert.True(Up(FinishDialog));
        // Work evaluation 72 = 56 + 16 after the correct answer. The percent slot shows the same
        // value a few frames later.
        Shows("72", NumberDump);
        Shows("ver2.stage2.workevaluation", NumberDrumTitle);
        Shows("message.FinishTutorial");
        Frames(5);
        Shows("72 %", Percent);
    }

    // ---- Ver2 stage 2: dig from the pile, dump three times, the gazed question and the evaluation ----

    GameObject pile, head;

    /// <summary>A bystander walking its path, who falls when the machine hits it.</summary>
    static HumanManage Bystander(string name, float x)
    {
        // Built inactive so the path, the isFall parameter and the scream are in place before
        // HumanManage starts. The path leads 10 along z from x.
        GameObject man = Inactive(Box(name, null, x, 0f, 0f, 1f, "Worker"));
        man.AddComponent<AudioSource>();
        man.AddComponent<Animator>().AddParameter("isFall", AnimatorControllerParameterType.Bool);
        man.AddComponent<DG.Tweening.DOTweenPath>().wps.Add(new Vector3(x, 0f, 10f));
        var human = man.AddComponent<HumanManage>();
        human.scream = AudioClip.Create("scream", 100, 1, 100, false);
        man.SetActive(true);
        return human;
    }

    void Ver2Stage2()
    {
        EngineLoop.BeginSceneLoad();
        Hud();
        rig = new VrRig();
        // The rig's camera serves as the head. Its QuestionRaycat fills the bar while an item is
        // gazed at.
        head = rig.camera.gameObject;
        head.AddComponent<QuestionRaycat>().questionSelectionBar = Go("Bar", head).AddComponent<Image>();
        Machine();
        // The bucket detects the pile through the CheckCollisonDirPile it is given.
        bucket.AddComponent<DiggingDirPile>().scriptCheckCollisonDirPile = bucket.AddComponent<CheckCollisonDirPile>();
        pile = Box("DirtPile", null, 0f, 0f, 20f, 3f, "DirtPile", true);
        var shrink = pile.AddComponent<SetEffectDirtPile>();
        // Each scoop shrinks the pile's z scale by 0.1, so it reads 0.9, 0.8 and 0.7 after rounds
        // one to three.
        shrink.bucketScript = shave;
        shrink.ratio_scale = 0.1f;
        shrink.ratio_pos = 0.05f;
        var stage = Go("Stage").AddComponent<Ver2Stage2Manager>();
        stage.dumperColliderGO = Truck();
        // Tagged FullFillWarningArea above the truck. After every round it is expected to be gone.
        Go("Warning", truck, 0f, 3f, 0f, "FullFillWarningArea");
        stage.yumbo = yumbo;
        stage.dirtPile = pile;
        stage.truck = truck;
        stage.truckSoil = truckSoil;
        stage.bucket = bucket;
        stage.questionBoard = Board();
        EngineLoop.EndSceneLoad();
        Frames(1);
    }

    /// <summary>Scoops a bucketful from the pile with the bucket open, curls it, and opens it over the truck.</summary>
    void ScoopAndDump()
    {
        // The lip turns into a trigger while the bucket is loaded in the pile, and turns solid
        // once it has left.
        Collider lip = bucket.transform.Find("Lip").GetComponent<Collider>();
        Drive(0f, 15f);
        // An open bucket entering and staying in the pile fills within two frames.
        Curl(0.2f);
        Touch(bucket, pile);
        Touch(bucket, pile, "stay");
        Frames(2);
        Assert.True(bucketSoil.activeSelf && lip.isTrigger);
        Shows("ver2.stage2.dumping_soil");
        Curl(-0.4f);
        Touch(bucket, pile, "exit");
        // At the truck the lip is solid again. Opening the bucket there shows the truck's soil.
        Drive(30f, -5f);
        Assert.False(lip.isTrigger);
        Curl(0.2f);
        Frames(1);
        Assert.True(truckSoil.activeSelf);
        Curl(-0.4f);
    }

    /// <summary>
    /// Sixty frames of looking are enough for the gaze to select the item.
    /// </summary>
    void Gaze(GameObject item)
    {
        head.transform.LookAt(item.transform.position);
        Frames(60);
    }

    [Fact]
    public void Ver2Stage2DumpsThreeScoopsThenTakesTheGazedAnswerAndScoresTheWork()
    {
        Ver2Stage2();
        Shows("ver2.stage2.digging_soil");
        HumanManage worker = Bystander("Worker", 5f);
        // Ten warning circles are completed before any dump; the evaluation at the end uses them.
        for (int i = 0; i < 10; i++) WarningCircle().CompleteFillWarningCircle();

        for (int round = 1; round <= 3; round++)
        {
            ScoopAndDump();
            // The pile's z scale goes down by 0.1 per round.
            Assert.Equal(1f - 0.1f * round, pile.transform.localScale.z, 3);
            if (round == 1)
            {
                // In round 1 the machine hits the walking bystander. The bystander falls, the
                // collision alert shows, and the hit lowers the score.
                Touch(yumbo, worker.gameObject);
                Frames(1);
                Assert.True(worker.isFalling);
                Shows("message.detect_collision", Alert);
            }
            // About 3 until the step dialog, then 3 until it closes. The remaining count goes 2,
            // 1, 0.
            Frames(31, 0.1f);
            Assert.True(Up(CompleteStepDialog));
            Shows(round.ToString(), NumberStepComplete);
            Shows((3 - round).ToString(), NumbertimeRemain);
            Frames(30, 0.1f);
            Assert.False(Up(CompleteStepDialog));
            Assert.True(truckSoil.activeSelf);
            Assert.Null(GameObject.Find("Warning"));
        }
        Assert.False(Up(AlertDialog));
        Assert.True(quiz.gameObject.activeSelf);

        Gaze(rightAnswer);
        // Gazing at an answer highlights it blue. Gazing at Submit reveals Done and the
        // correct-answer report, but not the finish dialog yet.
        Assert.Equal(Color.blue, rightAnswer.GetComponent<Image>().color);
        Gaze(quiz.submitButton);
        Assert.True(quiz.doneButton.activeSelf);
        Assert.Equal(MenuManager.Instance.GetText("ver2.stage2.message.answer_correct"), quiz.reportTxt.GetComponent<TextMeshProUGUI>().text);
        Assert.False(Up(FinishDialog));
        Gaze(quiz.doneButton);
        Assert.True(Up(FinishDialog));
        Assert.False(quiz.gameObject.activeSelf);
        // 10 circles * 3 - (1 collision + 1 worker hit) * 10.
        Shows("10", NumberDump);
        Shows("1", NumberCollision);
    }

    // ---- soil in the bucket ----

    class Ear : MonoBehaviour
    {
        public readonly List<object> heard = new List<object>();
        /// <summary>
        /// Records each payload posted for OnFallSoilSuccess. Only emptying over the dumper is
        /// expected to post, and it posts true.
        /// </summary>
        void Start() { this.RegisterListener(EventID.OnFallSoilSuccess, heard.Add); }
    }

    [Fact]
    public void BucketLoadsWhileDiggingSlowsTheMachineByLevelAndPostsWhenItEmptiesOverTheDumper()
    {
        SettingConfig.Instance.Init();
        ConfigControllerSetting.Instance.Init();
        EngineLoop.BeginSceneLoad();
        Machine();
        // Two deeper trigger probes, 0.7 and 0.9 under the bucket, each set a digging level when
        // it stays on ground.
        GameObject level2 = Box("Level2", bucket, 0f, -0.7f, 0f, 0.2f, null, true), level3 = Box("Level3", bucket, 0f, -0.9f, 0f, 0.2f, null, true);
        level2.AddComponent<CheckLevelDigging>().level = LevelDigging.Level2;
        level3.AddComponent<CheckLevelDigging>().level = LevelDigging.Level3;
        Collider fence = Box("Fence", Go("Fences"), 5f, 0f, 5f, 1f, null, true).GetComponent<Collider>();
        // A dumper trigger at the stages' spot, with no truck.
        Box("DumperCollider", null, 30f, 2f, 0f, 4f, null, true);
        bucket.AddComponent<ShovelCollision>().bucketScript = shave;
        var ear = Go("Ear").AddComponent<Ear>();
        EngineLoop.EndSceneLoad();
        bucket.GetComponent<SetColliderBucket>().isChangeTrigger = true;
        Frames(1);
        // The speed with nothing loaded. It must return once every probe has left the ground.
        float speed = ex.GetMoveSpeed();
        Collider lip = bucket.transform.Find("Lip").GetComponent<Collider>();

        // Digging while closed loads the bucket and sets the shave flag. GetMoveSpeed then reads
        // 0.6, 0.45 at level 2 and 0.3 at level 3.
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
        // Frames of 0.04: 25 frames (1.0) keep both tracks locked, and 15 more (1.6 in all) pass
        // the 1.5 wait.
        Frames(25, 0.04f);
        Assert.False(ex.canForLeft || ex.canForRight);
        Frames(15, 0.04f);
        Assert.True(ex.canForLeft && ex.canForRight);
        Touch(level3, ground, "stay");
        // Sixty frames (2.4) at level 3 and the tracks are still locked.
        Frames(60, 0.04f);
        Assert.Equal(0.3f, ex.GetMoveSpeed(), 3);
        Assert.False(ex.canForLeft || ex.canForRight);
        Input.Clear();

        // Resting on a ground with gravity, a turn held past its wait still rolls the machine about its length.
        GameObject floor = Box("Floor", null, 0f, -2f, 0f, 1f);
        floor.GetComponent<BoxCollider>().size = new Vector3(40f, 1f, 40f);
        Rigidbody body = yumbo.GetComponent<Rigidbody>();
        Vector3 at = yumbo.transform.position;
        body.useGravity = true;
        // S is held for 50 frames of 0.04. The roll, the z angle folded into -180 to 180, must go
        // past -30.
        Input.SetKey(KeyCode.S, true);
        Frames(50, 0.04f);
        Assert.True(Mathf.DeltaAngle(0f, yumbo.transform.eulerAngles.z) < -30f);
        Input.Clear();
        // Gravity off, velocity zeroed, floor removed and pose reset, so the later checks start
        // level at the old spot.
        body.useGravity = false;
        body.velocity = Vector3.zero;
        UnityEngine.Object.Destroy(floor);
        yumbo.transform.SetPositionAndRotation(at, Quaternion.identity);

        // Opened in the ground, the bucket keeps its load and turns its colliders to triggers, the fences solid.
        Curl(0.2f);
        Frames(2);
        Assert.True(bucketSoil.activeSelf && lip.isTrigger);
        Assert.False(fence.isTrigger);
        Curl(-0.4f);
        // All three probes leave the ground. Speed returns to its start value, the tracks are
        // free, the fences turn into triggers again and the lip turns solid.
        foreach (GameObject probe in new[] { teeth, level2, level3 }) Touch(probe, ground, "exit");
        Frames(2);
        Assert.Equal(speed, ex.GetMoveSpeed());
        Assert.True(ex.canForLeft && ex.canForRight && fence.isTrigger);
        Assert.False(lip.isTrigger);

        // Opened over the ground it drops the load without a word; over the dumper it posts.
        Curl(0.2f);
        Frames(1);
        Assert.False(bucketSoil.activeSelf);
        // Away from the dumper the load falls as soil with its particles playing, and no event is
        // posted.
        Assert.True(fallSoil.activeSelf && fallSoil.GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.Empty(ear.heard);
        Curl(-0.4f);
        // One frame of digging reloads the bucket before the drive to the dumper.
        Touch(teeth, ground);
        Frames(1);
        Touch(teeth, ground, "exit");
        Drive(30f, -5f);
        Frames(1);
        Assert.True(bucketSoil.activeSelf);
        Curl(0.2f);
        Frames(1);
        Assert.False(bucketSoil.activeSelf);
        Assert.Equal(new object[] { true }, ear.heard);

        // The blade's colliders let it sink into the ground on touching it, and hold it on the next (trigger) contact.
        GameObject blade = Box("Blade", yumbo, 0f, -1f, -2f, 1f);
        var mesh = blade.AddComponent<MeshCollider>();
        blade.AddComponent<FakeDigging>();
        Frames(1);
        Touch(blade, ground, "enter", false);
        Assert.True(blade.GetComponent<BoxCollider>().isTrigger && mesh.isTrigger);
        Touch(blade, ground, "stay");
        Assert.False(blade.GetComponent<BoxCollider>().isTrigger || mesh.isTrigger);
    }

    // ---- terrain ----

    [Fact]
    public void LoadedBucketDentsAndPaintsTheFieldBakesEveryThousandBrushesAndTheBladeLaysFlatDirt()
    {
        SettingConfig.Instance.Init();
        ConfigControllerSetting.Instance.Init();
        LayerMask.SetLayer("Terrain", 8);
        EngineLoop.BeginSceneLoad();
        Hud();
        Machine();
        // The field lies 1 below and 5 ahead, under the bucket, on layer 8 with the Terrain tag.
        GameObject field = Go("Field", null, 0f, -1f, 5f, "Terrain");
        field.layer = 8;
        var grid = field.AddComponent<GeneratePlaneMesh>();
        grid.size = 4f;
        grid.gridSize = 8;
        field.AddComponent<MeshCollider>();
        // The brush prefab, as the scene's Resources hold it.
        Go("BrushEntity", Go("TexturePainter-Instances", Inactive(Go("Resources")))).AddComponent<SpriteRenderer>();
        var paint = Go("Painter").AddComponent<PaintingTexture>();
        paint.brushContainer = Go("Brushes");
        paint.canvasCam = Go("CanvasCamera").AddComponent<Camera>();
        paint.canvasCam.orthographicSize = 1f;
        // An 8×8 canvas. After the first frame it is expected on the base material, and baked
        // textures keep its width of 8.
        paint.canvasTexture = new RenderTexture(8, 8, 0);
        paint.baseMaterial = new Material();
        // An edge 0.6 under the bucket. It dents the field within radius 1 and paints through the
        // painter.
        GameObject edge = Box("Edge", bucket, 0f, -0.6f, 0f, 0.2f);
        var deformer = edge.AddComponent<PhysicsDeformer>();
        deformer.deformableMesh = field.AddComponent<DeformableMesh>();
        deformer.paintScript = paint;
        deformer.bucketScript = shave;
        deformer.collisionRadius = 1f;
        EngineLoop.EndSceneLoad();
        Frames(1);
        Assert.Same(paint.canvasTexture, paint.baseMaterial.mainTexture);
        Mesh mesh = field.GetComponent<MeshFilter>().mesh;
        // Row 4, column 4 of rows of 9 vertices: 4 * 9 + 4 = 40, the centre.
        int centre = 4 * 9 + 4;

        // A loaded bucket, closed with its teeth on the ground, then meets the field in a solid
        // enter.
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

        // Paints along v 0.25 until 1000 brushes exist. A few frames later they are baked into a
        // Texture2D and removed.
        for (int i = 0; brushes.childCount < 1000; i++)
        {
            paint.SetUVCoordCollider(new Vector2(0.001f * i, 0.25f));
            Frames(1);
        }
        Frames(10);
        Assert.Equal(0, brushes.childCount);
        Assert.Equal(8, Assert.IsType<Texture2D>(paint.baseMaterial.mainTexture).width);
        // Painting starts over on top of the bake, beginning a new batch with one brush.
        paint.SetUVCoordCollider(new Vector2(0.9f, 0.9f));
        Frames(1);
        Assert.Equal(1, brushes.childCount);
        // The next bake releases the texture of this one; the canvas stays.
        Texture baked = paint.baseMaterial.mainTexture;
        for (int i = 0; brushes.childCount < 1000; i++)
        {
            paint.SetUVCoordCollider(new Vector2(0.001f * i, 0.75f));
            Frames(1);
        }
        Frames(10);
        // Unity's overloaded == makes a destroyed texture compare equal to null.
        Assert.True(baked == null && paint.baseMaterial.mainTexture != null && paint.canvasTexture != null);

        // The blade's probes over the field: every 20 frames a flat dirt plane where it has moved.
        GameObject blade = Go("Blade", null, -1.5f, -0.8f, 3.5f);
        var flat = blade.AddComponent<FlatDirt>();
        // The prefab is kept under an inactive Prefabs object. Its copies are named
        // DirtPlane(Clone), which is the name Planes counts.
        flat.dirtPlane = Go("DirtPlane", Inactive(Go("Prefabs")));
        flat.effect = Go("Dust", blade).AddComponent<ParticleSystem>();
        (flat.ListEffectDropSoil = Inactive(Go("DropSoil", blade))).AddComponent<ParticleSystem>();
        flat.MainTarget = Go("Main", blade, 0f, 0f, 0.5f);
        flat.CenterTarget = Go("Centre", blade);
        flat.RightTarget = Go("Right", blade, 0.5f, 0f, 0f);
        flat.LeftTarget = Go("Left", blade, -0.5f, 0f, 0f);
        foreach (Transform probe in blade.transform) probe.localRotation = Quaternion.Euler(-90f, 0f, 0f);
        // No plane before frame 20. On frame 20 one lies at z 4, where the Main probe sits 0.5
        // ahead of the blade, and both effects are playing.
        Frames(19);
        Assert.Equal(0, Planes());
        Frames(1);
        Transform laid = GameObject.Find("DirtPlane(Clone)").transform;
        Assert.Equal(new Vector3(-1.5f, -0.95f, 4f), laid.position);
        Assert.Equal(new Vector3(0.2f, 1.59f, 0.09f), laid.localScale);
        Assert.True(flat.effect.isPlaying && flat.ListEffectDropSoil.GetComponent<ParticleSystem>().isPlaying);
        // Twenty more frames in the same spot add none. Moving 1 along x adds a second plane.
        Frames(20);
        Assert.Equal(1, Planes());
        blade.transform.position = new Vector3(-0.5f, -0.8f, 3.5f);
        Frames(20);
        Assert.Equal(2, Planes());
        // Lifted over 0.4 above the field, it lays none.
        blade.transform.position = new Vector3(-1f, 0f, 3.5f);
        Frames(20);
        Assert.Equal(2, Planes());
    }

    /// <summary>
    /// Counts copies by name among the active objects that FindObjectsOfType returns.
    /// </summary>
    static int Planes() { return Array.FindAll(UnityEngine.Object.FindObjectsOfType<GameObject>(), g => g.name == "DirtPlane(Clone)").Length; }

    // ---- incidents ----

    [Fact]
    public void MachineCountsHitsOncePerSecondWarnsNearTheTruckFellsWhomItHitsAndKeepsItsTipOvers()
    {
        Stage2();
        // A solid cone 5 to one side and a truck trigger 5 to the other.
        GameObject cone = Box("Cone", null, 5f, 0f, 0f, 1f, "Traffic Cone"), truckTrigger = Box("TruckTrigger", null, -5f, 0f, 0f, 2f, "TruckTrigger", true);
        HumanManage man = Bystander("Man", 8f);
        man.gameObject.AddComponent<InvertLookat>();
        man.gameObject.AddComponent<FixPosAnimationCharactor>().fixPosY = 0.5f;
        GameObject worker = Inactive(Box("Worker", null, -8f, 0f, 0f, 1f, "Worker"));
        worker.AddComponent<Animator>().AddParameter("IsFalling", AnimatorControllerParameterType.Bool);
        worker.AddComponent<WorkerController>();
        worker.SetActive(true);
        Frames(1);

        // Two enters in one frame and another after 20 frames of 0.04 (0.8) count once in all.
        // After 10 more (1.2 in all) a new hit counts.
        Touch(yumbo, cone, "enter", false);
        Touch(yumbo, cone, "enter", false);
        Frames(20, 0.04f);
        Touch(yumbo, cone, "enter", false);
        Assert.Equal(1, incidents.totalCollision);
        Frames(10, 0.04f);
        Touch(yumbo, cone, "enter", false);
        Assert.Equal(2, incidents.totalCollision);

        // Staying in the truck trigger shows the truck alert, sets isCollison and loads clip 7 on
        // the machine's source. The exit clears the alert and the flag.
        Touch(yumbo, truckTrigger, "stay");
        Frames(1);
        Assert.True(Up(AlertDialog) && ex.isCollison);
        Shows("message.detect_collision_truck", Alert);
        Assert.Same(ex.clip[7], yumbo.GetComponent<AudioSource>().clip);
        Touch(yumbo, truckTrigger, "exit");
        Frames(1);
        Assert.False(Up(AlertDialog) || ex.isCollison);

        // Thirty frames (1.2) put the next hits outside the previous window, so the bystander
        // raises the total to 3.
        Frames(30, 0.04f);
        Touch(yumbo, man.gameObject);
        Touch(yumbo, worker);
        Touch(yumbo, man.gameObject);
        // The bystander counts once; the worker only falls.
        Assert.Equal(1, incidents.totalCollisionWorker);
        Assert.Equal(3, incidents.totalCollision);
        Assert.True(worker.GetComponent<Animator>().GetBool("IsFalling"));
        // The fall keeps the man's facing, even with InvertLookat on him, and plays the scream.
        Vector3 facing = man.transform.forward;
        Frames(1);
        Assert.True(man.GetComponent<Animator>().GetBool("isFall"));
        Assert.Equal(facing, man.transform.forward);
        Assert.Same(man.scream, man.GetComponent<AudioSource>().clip);
        // Fifteen frames (0.6) in, he sits at y -0.5 (fixPosY is 0.5). After 70 more (2.8) he is
        // deactivated.
        Frames(15, 0.04f);
        Assert.Equal(-0.5f, man.transform.position.y, 3);
        Frames(70, 0.04f);
        Assert.False(man.gameObject.activeSelf);

        // Tipped over: counted once and kept for the next run; the stage fails after 3 s.
        yumbo.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
        Frames(1);
        // The tip-over count is stored in PlayerPrefs under YumboDump.
        Assert.Equal(1, PlayerPrefs.GetInt("YumboDump"));
        Shows("message.YumboFalling");
        Assert.False(ex.canWorking);
        // Twenty-nine frames of 0.1 (2.9) show no finish yet. Two more (3.1) bring it up.
        Frames(29, 0.1f);
        Assert.False(Up(FinishDialog));
        Frames(2, 0.1f);
        Assert.True(Up(FinishDialog));
        Assert.Equal(1, incidents.totalDump);
        Shows("1", NumberCollision);
        yumbo.transform.rotation = Quaternion.identity;
        // A fresh YumboColliderScript reads the stored count back as totalDump 1.
        var nextRun = yumbo.AddComponent<YumboColliderScript>();
        Frames(1);
        Assert.Equal(1, nextRun.totalDump);
    }

    // ---- guide arrows and trigger flags ----

    class Runner : MonoBehaviour
    {
        public NextStepCondition step;
        public bool done;
        /// <summary>
        /// Polls the step each frame as a stage would, calls OnComplete once, then stops polling.
        /// </summary>
        void Update() { if (!done && step.CheckSuccess()) { step.OnComplete(); done = true; } }
    }

    [Fact]
    public void GoalPointArrowLeadsThroughTheThreeWaypointsInTurn()
    {
        var runner = Go("Stage").AddComponent<Runner>();
        // The volvo stands at (160, -42.3, -30). The flag is expected at each fixed waypoint below
        // in turn.
        GameObject volvo = Go("Volvo", null, 160f, -42.3f, -30f), arrow = Inactive(Box("Arrow", volvo, 0f, 2f, 0f, 1f));
        arrow.AddComponent<ArrowControl>().volvo = volvo;
        GameObject flag = Box("Flag", Inactive(Go("Prefabs")), 0f, 0f, 0f, 2f, "Target", true);
        Text guide = Go("Guide").AddComponent<Text>(), info = Go("Info").AddComponent<Text>();
        guide.gameObject.AddComponent<DFTGames.Localization.Localize>();
        info.gameObject.AddComponent<DFTGames.Localization.Localize>();
        runner.step = new GoToGoalPoint(volvo, guide, info, "step03", flag, arrow);
        // OnStart is called by hand because Runner only polls.
        runner.step.OnStart();
        foreach (Vector3 point in new[] { new Vector3(160.33f, -42.3f, -17.4f), new Vector3(157.43f, -42.3f, -43.4f), new Vector3(164.86f, -42.3f, -17.4f) })
        {
            // At each waypoint the flag is found by its Target tag and the arrow points from volvo
            // to it. Touching the flag moves on to the next one.
            Frames(2);
            GameObject target = GameObject.FindWithTag("Target");
            Assert.Equal(point, target.transform.position);
            Assert.Equal(Pointing(volvo.transform.position, point), arrow.transform.rotation);
            Assert.False(runner.done);
            Touch(arrow, target);
        }
        Frames(2);
        // After the third waypoint the step is done, the arrow is hidden and no flag is left.
        Assert.True(runner.done);
        Assert.False(arrow.activeSelf);
        Assert.Null(GameObject.FindWithTag("Target"));
    }

    [Fact]
    public void StageOneArrowPointsAtItsOwnMarkBobbingArrowLoopsAndFlagsRiseOnTheirTagsOrNames()
    {
        GameObject volvo = Go("Volvo", null, 0f, 0f, -10f), arrow = Inactive(Box("Arrow", volvo, 0f, 2f, 0f, 1f));
        var stageArrow = arrow.AddComponent<Stage1ArrowControl>();
        stageArrow.volvo = volvo;
        // The four bars around volvo; with these positions the arrow is expected to point at (8,
        // 1, 10).
        stageArrow.backBar = Go("Back", null, 0f, 1f, 2f);
        stageArrow.forwardBar = Go("Forward", null, 0f, 0f, 12f);
        stageArrow.leftBar = Go("Left", null, -3f, 0f, 0f);
        stageArrow.rightBar = Go("Right", null, 5f, 0f, 0f);
        arrow.SetActive(true);
        var bob = Go("Bob", null, 0f, 3f, 0f).AddComponent<ArrowMove>();
        // Starts at y 3 with a lowest point of 2. After 25 frames it is at 2, and one frame later
        // it is back at 3.
        bob.minPosYArrow = 2f;
        Frames(1);
        Assert.Equal(Pointing(volvo.transform.position, new Vector3(8f, 1f, 10f)), arrow.transform.rotation);
        // A Target reached takes the arrow's mark away.
        Touch(arrow, Box("Flag", null, 0f, 0f, 0f, 1f, "Target"));
        Frames(1);
        // The arrow's mark, named Stage1ArrowTarget, no longer exists.
        Assert.Null(GameObject.Find("Stage1ArrowTarget"));
        Frames(23);
        Assert.Equal(2f, bob.transform.position.y, 3);
        Frames(1);
        Assert.Equal(3f, bob.transform.position.y, 3);

        GameObject thread = Box("Tank Thread", null, 0f, 0f, 0f, 1f), shovel = Box("Shovel", null, 0f, 0f, 0f, 1f, "Shovel");
        GameObject rock = Box("Rock", null, 0f, 0f, 0f, 1f), bed = Box("Bed", null, 0f, 0f, 0f, 1f, "PlaneSurface");
        var goal = Box("Goal", null, 0f, 0f, 0f, 1f, null, true).AddComponent<CheckGotoGoal>();
        var pick = Box("Pick", null, 0f, 0f, 0f, 1f, null, true).AddComponent<CheckCollisionShovel>();
        var loaded = rock.AddComponent<RockControl>();
        // These pairings don't match: the shovel on the goal, the thread on the pick area, the
        // rock on Terrain. No flag rises.
        Touch(shovel, goal.gameObject);
        Touch(thread, pick.gameObject);
        Touch(rock, ground = Box("Ground", null, 0f, 0f, 0f, 1f, "Terrain"), "stay");
        Assert.False(goal.isGotoGoal || pick.wasPickUp || loaded.wasIntoPlaneTruck);
        // The matching pairings: Tank Thread, by name, on the goal; the Shovel tag on the pick
        // area; the rock on PlaneSurface. All three flags rise.
        Touch(thread, goal.gameObject);
        Touch(shovel, pick.gameObject);
        Touch(rock, bed, "stay");
        Assert.True(goal.isGotoGoal && pick.wasPickUp && loaded.wasIntoPlaneTruck);

        // The scene index is stored at 0 on the first run and read back on later ones.
        Go("Index").AddComponent<Stage4Manage>();
        Frames(1);
        Assert.Equal(0, PlayerPrefs.GetInt("senceIndex", -1));
        PlayerPrefs.SetInt("senceIndex", 2);
        // With senceIndex now stored as 2, a second Stage4Manage reads 2 back.
        var index = Go("Index2").AddComponent<Stage4Manage>();
        Frames(1);
        Assert.Equal(2, index.getSenceIndex());
    }
}
