/*
 * Runs the second stage as MAX_DUMPING_SOIL rounds of a dig step followed by a dump step, then a
 * choice question, polled in order each frame. A dig step advances as soon as it succeeds. A dump
 * step's success sets isCompleteStep, which makes NextStep hold the current index.
 * CheckNumberStepSuccess then waits 3 seconds, counts the round, shows a completion dialog for
 * another 3 seconds, clears the flag and calls NextStep to move on. Worker collisions raise a
 * 5-second alert, falling ends the run with a failure summary, and finishing computes a 0 to 100
 * work score.
 */
using UnityEngine;
using VRStandardAssets.Utils;
using System.Collections.Generic;
using InControl;

public class Ver2Stage2Manager : MonoBehaviour
{
    public GameObject yumbo;
    public GameObject dirtPile;
    public GameObject truck;
    public GameObject truckSoil, bucketSoil;
    public GameObject dumperColliderGO;
    public GameObject bucket;
    public GameObject questionBoard;

    /// <summary>
    /// Sets the number of rounds. For example, 3 builds seven steps: digs at indices 0, 2 and 4,
    /// dumps at 1, 3 and 5, and the question at 6.
    /// </summary>
    public int MAX_DUMPING_SOIL = 3;

    [HideInInspector]
    public bool isFinished;
    private float waitTimeNextStep, alertTime;
    private float lastCollisionWorker, localTime, successTime, timeShowSuccess;
    private float timeWaitting;
    private bool isSuccessTime;
    bool isCollisionWorker, isPlusNumberSuccess, isCompleteStep, isLastStep;
    private int index = 0, workEvaluation, numberSuccess;

    List<NextStepCondition> tutorialSteps = new List<NextStepCondition>();
    GameObject exitCollider;
    private Excavator exScript;
    private YumboColliderScript YCScript;
    private ItselfSelectionRadial targetScript;
    private BucketShaveSoil bucketScript;
    private QuestionManager questionManagerScript;

    bool isUpdate = true;
    void Awake()
    {
        CacheObjects();
    }

    void Start()
    {
        for (int i = 0; i < MAX_DUMPING_SOIL; i++)
        {
            Ver2DiggingSoil stepDiggingSoil = new Ver2DiggingSoil(yumbo, bucket, dirtPile);
            tutorialSteps.Add(stepDiggingSoil);

            Ver2DumpingSoil stepDumpingSoil = new Ver2DumpingSoil(yumbo, truck, dirtPile, truckSoil, dumperColliderGO, bucket, isLastStep ,MAX_DUMPING_SOIL);
            tutorialSteps.Add(stepDumpingSoil);
        }

        ChoiceQuestion stepQuestion = new ChoiceQuestion(questionManagerScript);
        tutorialSteps.Add(stepQuestion);

        tutorialSteps[0].OnStart();
    }

    public void NextStep()
    {
        if (index < tutorialSteps.Count - 1)
        {
            waitTimeNextStep += Time.deltaTime;
            // While a completed dump round is still being shown, NextStep leaves the index
            // unchanged.
            if (!isCompleteStep)
            {
                tutorialSteps[index].OnComplete();
                tutorialSteps[++index].OnStart();
            }
            waitTimeNextStep = 0f;
            isUpdate = true;
        }
        else
        {
            // isFinished makes the final completion and summary run only once.
            if (!isFinished && tutorialSteps[index].CheckSuccess())
            {
                tutorialSteps[index].OnComplete();
                ShowFinishNotify();
            }
        }
    }

    void Update()
    {
        // Runs before the step poll, so when the delay ends the next dig step is started and
        // polled in the same frame.
        if (isCompleteStep)
        {
            CheckNumberStepSuccess();
        }
        CheckYumboFalling();//gọi mọi lúc
        CheckColliderWorker();


        if (tutorialSteps[index].CheckSuccess())
        {
            if (isUpdate && index != (tutorialSteps.Count - 1))
            {
                isUpdate = false;
            }
            // Odd indices are the dump steps, given the dig-then-dump pairs built in Start.
            if (index % 2 != 0)
            {
                isCompleteStep = true;
            }
            NextStep();
        }
    }

    private void CheckColliderWorker()
    {
        // A rise in the worker collision count shows the alert. A later collision while it is
        // shown updates the count but doesn't restart the 5-second countdown, since localTime is
        // not reset here.
        if (YCScript.totalCollisionWorker > lastCollisionWorker)
        {
            TextManager.SetText(DynamicTextName.Alert, "message.detect_collision");
            GUIManager.ShowGUI(GUIName.AlertDialog);
            lastCollisionWorker = YCScript.totalCollisionWorker;
            localTime += Time.deltaTime;
            isCollisionWorker = true;
        }
        if (isCollisionWorker)
        {
            localTime += Time.deltaTime;
            if (localTime > 5f)
            {
                localTime = 0;
                TextManager.SetText(DynamicTextName.Alert, "null");
                GUIManager.HideGUI(GUIName.AlertDialog);
                isCollisionWorker = false;
            }
        }
    }

    private void CalculateWorkEvaluation()
    {
        // Example: 30 checks and 2 collisions give 90 - 20 = 70, and a wrong answer makes it 60.
        // Any dump forces 0; otherwise the result is clamped to 0 to 100.
        workEvaluation = targetScript.numberCheck * 3 - (YCScript.totalCollision + YCScript.totalCollisionWorker) * 10;
        if (!questionManagerScript.isRightResult) //kiểm tra câu tra lời đúng
        {
            workEvaluation = workEvaluation - 10;
        }
        if (YCScript.totalDump > 0)
        {
            workEvaluation = 0;
        }
        else if (workEvaluation > 100)
        {
            workEvaluation = 100;
        }
        else if (workEvaluation < 0)
        {
            workEvaluation = 0;
        }
    }

    private void CheckNumberStepSuccess()
    {
        successTime += Time.deltaTime;
        if (successTime > 3f)
        {
            // isPlusNumberSuccess lets the round count rise once per round, even though this runs
            // every frame during the dialog.
            if (!isPlusNumberSuccess)
            {
                numberSuccess++;
            }
            isPlusNumberSuccess = true;

            timeShowSuccess += Time.deltaTime;
            ShowCompleteStepDialog();
            if (timeShowSuccess > 3f)
            {
                successTime = timeShowSuccess = 0f;
                isCompleteStep = false;
                isPlusNumberSuccess = false;
                GUIManager.HideGUI(GUIName.CompleteStepDialog);
                NextStep();
            }
            // Becomes true once one round remains; with 3 rounds, that is after the second.
            if (numberSuccess + 1 == MAX_DUMPING_SOIL)
            {
                isLastStep = true;
            }
        }
    }

    private void ShowCompleteStepDialog()
    {
        GUIManager.ShowGUI(GUIName.CompleteStepDialog);
        // With MAX_DUMPING_SOIL 3 and one round done, the dialog shows 1 completed and 2
        // remaining.
        TextManager.SetText(DynamicTextName.NumberStepComplete, numberSuccess.ToString());
        TextManager.SetText(DynamicTextName.NumbertimeRemain, (MAX_DUMPING_SOIL - numberSuccess).ToString());
    }

    /// <summary>
    /// Settings singletons are initialised only when no ConfigControllerSetting exists in the
    /// scene. bucket, yumbo, questionBoard and the main camera must carry the components fetched
    /// here.
    /// </summary>
    private void CacheObjects()
    {
        ConfigControllerSetting[] configControllers = FindObjectsOfType<ConfigControllerSetting>();
        if (configControllers.Length == 0)
        {
            Singleton<SettingConfig>.Instance.Init();
            Singleton<ConfigControllerSetting>.Instance.Init();
            Singleton<HightScoreManager>.Instance.Init();
        }
        SingletonMonoBehavior<InControlManager>.Instance.Init();
        Camera mainCamera = Camera.main;
        bucketScript = bucket.GetComponent<BucketShaveSoil>();
        exScript = yumbo.GetComponent<Excavator>();
        YCScript = yumbo.GetComponent<YumboColliderScript>();
        questionManagerScript = questionBoard.GetComponent<QuestionManager>();
        targetScript = mainCamera.GetComponentInChildren<ItselfSelectionRadial>();
    }
    void ShowFinishNotify()
    {
        isFinished = true;
        SetFinishBoxTitle();
        exScript.canWorking = false;
        CalculateWorkEvaluation();
        TextManager.SetText(DynamicTextName.Guide, "message.FinishTutorial");
        TextManager.SetText(DynamicTextName.NumberCollision, YCScript.totalCollision.ToString());
        TextManager.SetText(DynamicTextName.NumberDrop, YCScript.totalDump.ToString());
        // The NumberDump field shows the work score, under the title that SetFinishBoxTitle sets.
        TextManager.SetText(DynamicTextName.NumberDump, workEvaluation.ToString());
        this.PostEvent(EventID.FinishedNotify, true);
    }
    private void CheckYumboFalling()
    {
        if (!exScript.IsYumboFalling()) return;

        SetFinishBoxTitle();
        exScript.canWorking = false;
        CalculateWorkEvaluation();

        TextManager.SetText(DynamicTextName.Guide, "message.YumboFalling");
        TextManager.SetText(DynamicTextName.InfoState, "null");
        TextManager.SetText(DynamicTextName.NumberCollision, YCScript.totalCollision.ToString());
        TextManager.SetText(DynamicTextName.NumberDrop, YCScript.totalDump.ToString());
        TextManager.SetText(DynamicTextName.NumberDump, "0");
        // timeWaitting is never reset, so the failure event is posted at most once, on the frame
        // it passes 3 seconds.
        timeWaitting += Time.deltaTime;
        if (timeWaitting > 3f && timeWaitting - Time.deltaTime <= 3f)
        {
            this.PostEvent(EventID.FinishedNotify, false);//false mất điểm
        }
    }

    private void SetFinishBoxTitle()
    {
        TextManager.SetText(DynamicTextName.NumberDropTitle, "notify.NumberDumps");
        TextManager.SetText(DynamicTextName.NumberDrumTitle, "ver2.stage2.workevaluation");
    }
}
