/*
 * Runs the first excavator tutorial as a fixed list of NextStepCondition steps. Start builds
 * alternating dig and dump steps, then alternating shovel-stone and move-stone steps, and starts
 * the first. Each frame, Update checks whether the excavator is falling and shows or clears the
 * digging alert. While the finish dialog is not shown, Update also moves through NextStep when the
 * current step succeeds. Finishing or falling stops excavator input, writes the dump and collision
 * totals from YumboColliderScript, and posts FinishedNotify with true or false.
 */
using UnityEngine;
using System.Collections.Generic;
using InControl;

public class Ver1Stage1Manager : MonoBehaviour
{
    public GameObject arrow;
    public GameObject bucket;
    public GameObject bucketCenter;
    public GameObject yumbo;
    [Header("Dingging Soil")]
    public GameObject dumperColliderGO;
    public GameObject truckSoil;
    public GameObject truck;
    public GameObject diggingArea;

    [Header("Move Stone")]
    public GameObject stoneArea;
    public GameObject[] stones;
    public GameObject[] cricles;
    public GameObject moveStoneArea;
    public int MAX_DUMPING_SOIL = 10;
    public int MAX_MOVE_SOLID = 3;

    [HideInInspector]
    public bool isDiggingFail;
    [HideInInspector]
    public int numberSuccessStep;
    [HideInInspector]
    public bool isComplete, isFinished, isEnableAlert;
    [HideInInspector]
    public GameObject mainStone;

    private float waitTimeNextStep;
    private float timeWaitting;
    private int index;
    private Excavator exScript;
    private YumboColliderScript YCScript;
    private Collider bucketCollider;
    private List<NextStepCondition> tutorialSteps = new List<NextStepCondition>();
    private bool isUpdate = true;

    private void Awake()
    {
        CacheObjects();
    }

    private void Start()
    {
        // With the default counts of 10 and 3, this builds 20 dig/dump steps followed by 6
        // shovel/move steps, 26 in all. The list is complete before the first Update reads
        // tutorialSteps[index].
        for (int i = 0; i < MAX_DUMPING_SOIL; i++)
        {
            // A1 C1
            var dgSoil = new DiggingSoil(yumbo, arrow, diggingArea, bucket, exScript, this);
            tutorialSteps.Add(dgSoil);

            var dumpSoil = new DumpingSoil(yumbo, truck, arrow, truckSoil, dumperColliderGO, bucket, MAX_DUMPING_SOIL, this);
            tutorialSteps.Add(dumpSoil);
        }

        for (int i = 0; i < MAX_MOVE_SOLID; i++)
        {
            // A2 C2
            var shovelStone = new ShovelStone(yumbo, truck, arrow, stoneArea, bucket, stones, exScript);
            tutorialSteps.Add(shovelStone);

            var doMoveStone = new MoveStone(yumbo, arrow, moveStoneArea, bucket, bucketCenter, stones, cricles, MAX_MOVE_SOLID, this);
            tutorialSteps.Add(doMoveStone);
        }

        tutorialSteps[0].OnStart();
    }

    public void NextStep()
    {
        // Before the last step, the current step is completed and the next started in one call. On
        // the last step the stage ends instead, with no further success check here because Update
        // already confirmed it.
        if (index < tutorialSteps.Count - 1)
        {
            waitTimeNextStep += Time.deltaTime;

            tutorialSteps[index].OnComplete();

            tutorialSteps[++index].OnStart();
            waitTimeNextStep = 0;
            isUpdate = true;

        }
        else
        {
            tutorialSteps[index].OnComplete();

            ShowFinishNotify();
        }
    }

    private void Update()
    {
        

        CheckYumboFalling();

        CheckDiggingFail();

        // Step polling pauses while the FinishDialog GUI is active, so no step advances behind the
        // dialog.
        if (!GUIManager.IsGUIActive(GUIName.FinishDialog) && tutorialSteps[index].CheckSuccess())
        {
            // update end task
            if (isUpdate && index != tutorialSteps.Count - 1)
            {
                isUpdate = false;
            }

            NextStep();

        }

    }

    void CheckDiggingFail()
    {
        // isDiggingFail is a one-shot request and is cleared as soon as the alert is shown. On the
        // next frame where it has not been raised again, isEnableAlert sends control to the else
        // branch, which hides the alert.
        if (isDiggingFail)
        {
            TextManager.SetText(DynamicTextName.Alert, "stage1.alert_digging");
            GUIManager.ShowGUI(GUIName.AlertDialog);
            isDiggingFail = false;
            isEnableAlert = true;
        }
        else
        {
            if (isEnableAlert)
            {
                TextManager.SetText(DynamicTextName.Alert, "null");
                GUIManager.HideGUI(GUIName.AlertDialog);
                isEnableAlert = false;
            }
        }
    }

    private void CacheObjects()
    {
        // The config singletons are initialised only when the scene holds no
        // ConfigControllerSetting object. InControlManager is initialised in every case.
        var configControllers = FindObjectsOfType<ConfigControllerSetting>();
        if (configControllers.Length == 0)
        {
            SettingConfig.Instance.Init();
            ConfigControllerSetting.Instance.Init();
            HightScoreManager.Instance.Init();
        }
        InControlManager.Instance.Init();

        // These lookups run in Awake so the steps built in Start receive an initialised exScript.
        exScript = yumbo.GetComponent<Excavator>();
        exScript.MAX__HIGH_YUMBO = -1;
        YCScript = yumbo.GetComponent<YumboColliderScript>();
        bucketCollider = bucket.GetComponent<BoxCollider>();
    }

    /// <summary>
    /// End path for a completed sequence: stops excavator input, fills the result texts and posts
    /// FinishedNotify with true. The falling path below posts false instead.
    /// </summary>
    private void ShowFinishNotify()
    {
        SetFinishBoxTitle();

        exScript.canWorking = false;

        TextManager.SetText(DynamicTextName.Guide, "message.FinishTutorial");
        TextManager.SetText(DynamicTextName.NumberDrop, YCScript.totalDump.ToString());
        TextManager.SetText(DynamicTextName.NumberCollision, YCScript.totalCollision.ToString());

        this.PostEvent(EventID.FinishedNotify, true);
    }

    private void CheckYumboFalling()
    {
        // Returns at once unless the excavator is falling. From then on, input is switched off
        // again on every falling frame.
        if (!exScript.IsYumboFalling()) return;

        SetFinishBoxTitle();

        exScript.canWorking = false;

        TextManager.SetText(DynamicTextName.Guide, "message.YumboFalling");
        TextManager.SetText(DynamicTextName.InfoState, "null");
        TextManager.SetText(DynamicTextName.NumberDrop, YCScript.totalDump.ToString());
        TextManager.SetText(DynamicTextName.NumberCollision, YCScript.totalCollision.ToString());

        // The falling result is posted once, on the frame that passes 3 seconds of accumulated
        // falling frames; the texts are refreshed every frame.
        timeWaitting += Time.deltaTime;
        if (timeWaitting > 3 && timeWaitting - Time.deltaTime <= 3)
        {
            this.PostEvent(EventID.FinishedNotify, false);
        }

    }

    /// <summary>
    /// Sets the drop title to the dumps key, and sets the drum title and evaluation unit to the
    /// "null" key.
    /// </summary>
    private void SetFinishBoxTitle()
    {
        TextManager.SetText(DynamicTextName.NumberDropTitle, "notify.NumberDumps");
        TextManager.SetText(DynamicTextName.NumberDrumTitle, "null");
        TextManager.SetText(DynamicTextName.EvaluationUnit, "null");
    }
}
