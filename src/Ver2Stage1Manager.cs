/*
 * Runs the first-stage tutorial as an ordered list of step objects, built in Start: go to goal1,
 * lower the bucket, go to goal12, raise the bucket, turn toward goal3, go down, go to the target,
 * and answer the question. Update polls the current step's CheckSuccess each frame, and NextStep
 * completes that step and starts the next. The last step instead ends the stage with a finish
 * summary. Every frame it also checks whether the excavator is falling, which shows a failure
 * summary, and refreshes the percent display.
 */
using UnityEngine;
using VRStandardAssets.Utils;
using InControl;
using System.Collections.Generic;

public class Ver2Stage1Manager : MonoBehaviour
{
    public GameObject yumbo;
    public GameObject goal1, goal12, goal2, goal3, goal4, goal5;
    public GameObject target;
    public GameObject questionBoard;

    [HideInInspector]
    public bool isFinished, isComplete;

    /// <summary>
    /// percent accumulates points added by steps through UpdatePercent; total is recomputed from it
    /// each frame.
    /// </summary>
    private int index = 0, percent, total;
    private float alertTime, t;

    List<NextStepCondition> tutorialSteps = new List<NextStepCondition>();
    GameObject exitButton, exitCollider, EyeCollider, ReloadCollider, InfoCollider, SettingCollider, BackMenuCollider, alertBg;
    Animator animBoard, animExit;
    YumboColliderScript  YCScript;
    private ItselfSelectionRadial scriptCheckTargetSectionRadial;
    private Excavator exScript;

    bool isUpdate = true;
    void Awake()
    {
        CacheObjects();
    }

    void Start()
    {
        //1.Đi đến điểm 1
        GoToFoward stepGotoPoint1 = new GoToFoward(yumbo, goal1, this);
        tutorialSteps.Add(stepGotoPoint1);

        //2.clip: Giảm xuống ở điểm 1 và clip: Khung quan sát ở 4 vị trí
        DownBucket stepDownBucket = new DownBucket(yumbo, goal2, this);
        tutorialSteps.Add(stepDownBucket);

        GoToFoward stepGotoPoint12 = new GoToFoward(yumbo, goal12, this);
        tutorialSteps.Add(stepGotoPoint12);

        //3 Đi lên để trống 2 khóa càng gầu 
        PullUpBucket stepPullUpBucket = new PullUpBucket(yumbo, goal2, this);
        tutorialSteps.Add(stepPullUpBucket);

        //4 Quay đầu máy về phía điểm 1
        TurnTowardBucket stepTurnTowardBucket = new TurnTowardBucket(yumbo,goal3, this);
        tutorialSteps.Add(stepTurnTowardBucket);

        //5start Để máy trở về trạng thái an toàn. cắm là 22 độ
        GoToDown stepGoToDown = new GoToDown(yumbo, goal2, goal5, this);
        tutorialSteps.Add(stepGoToDown);

        //6 Đi đến mục tiêu và dừng lại
        GotoTarget stepGotoTarget = new GotoTarget(yumbo, target, this);
        tutorialSteps.Add(stepGotoTarget);

        // 7 trả lời câu hỏi
        QuestionControl stepQuestion = new QuestionControl(yumbo, questionBoard, this);
        tutorialSteps.Add(stepQuestion);

        // Only the first step is started here; NextStep starts each later one.
        tutorialSteps[0].OnStart();
    }

    void Update()
    {
        CheckYumboFalling();//gọi mọi lúc
        updatePercentNumber();


        if (tutorialSteps[index].CheckSuccess())
        {
            // isUpdate is cleared on success and set again when NextStep advances.
            if (isUpdate && index != (tutorialSteps.Count - 1))
            {
                isUpdate = false;
            }
            NextStep();
        }
    }

    public void NextStep()
    {
        // For every step but the last, the current step is completed and the next started in the
        // same frame.
        if (index < tutorialSteps.Count - 1)
        {
            tutorialSteps[index].OnComplete();
            tutorialSteps[++index].OnStart();
            isUpdate = true;
        }
        else
        {
            // OnComplete and the finish notice run once, when the last step first reports success.
            if (!isComplete && tutorialSteps[index].CheckSuccess())
            {
                tutorialSteps[index].OnComplete();
                ShowFinishNotify();
            }
        }
    }

    private void updatePercentNumber()
    {
        CalculatePercent();
        TextManager.SetText(DynamicTextName.Percent, total.ToString() + " %");
    }
    public void UpdatePercent(int _points)
    {
        percent += _points;
    }

    private void CalculatePercent()
    {
        // Each numberCheck of the camera's ItselfSelectionRadial adds 4. For example, percent 20
        // with 5 checks gives a total of 40, shown as "40 %".
        total = percent + scriptCheckTargetSectionRadial.numberCheck * 4;
    }
    /// <summary>
    /// The settings, controller and high-score singletons are initialised only when no
    /// ConfigControllerSetting exists in the scene, while InControlManager is initialised every
    /// time. The main camera must have an ItselfSelectionRadial in its children, and yumbo must
    /// carry Excavator and YumboColliderScript.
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
        scriptCheckTargetSectionRadial = mainCamera.GetComponentInChildren<ItselfSelectionRadial>();
        exScript = yumbo.GetComponent<Excavator>();
        YCScript = yumbo.GetComponent<YumboColliderScript>();
    }

    void ShowFinishNotify()
    {
        isComplete = true;
        SetFinishBoxTitle();
        // Clears the Excavator's canWorking before the summary is written.
        exScript.canWorking = false;
        CalculatePercent();
        TextManager.SetText(DynamicTextName.Guide, "message.FinishTutorial");
        TextManager.SetText(DynamicTextName.NumberCollision, YCScript.totalCollision.ToString());
        TextManager.SetText(DynamicTextName.NumberDrop, YCScript.totalDump.ToString());
        // The NumberDump field shows the recalculated percent total, under the title that
        // SetFinishBoxTitle sets.
        TextManager.SetText(DynamicTextName.NumberDump, total.ToString());
        this.PostEvent(EventID.FinishedNotify, true);
    }

    private void CheckYumboFalling()
    {
        // Runs every frame, but everything below happens only while IsYumboFalling is true, so the
        // texts are rewritten on each falling frame.
        if (!exScript.IsYumboFalling()) return;

        SetFinishBoxTitle();
        exScript.canWorking = false;
        CalculatePercent();

        TextManager.SetText(DynamicTextName.Guide, "message.YumboFalling");
        TextManager.SetText(DynamicTextName.InfoState, "null");
        TextManager.SetText(DynamicTextName.NumberCollision, YCScript.totalCollision.ToString());
        TextManager.SetText(DynamicTextName.NumberDrop, YCScript.totalDump.ToString());
        TextManager.SetText(DynamicTextName.NumberDump, "0");
        // The failure event is posted once, on the frame that passes 3 seconds.
        timeWaitting += Time.deltaTime;
        if(timeWaitting > 3f && timeWaitting - Time.deltaTime <= 3f)
        {
            this.PostEvent(EventID.FinishedNotify, false);//false mất điểm
        }
    }

    private void SetFinishBoxTitle()
    {
        TextManager.SetText(DynamicTextName.NumberDropTitle, "notify.NumberDumps");
        TextManager.SetText(DynamicTextName.NumberDrumTitle, "ver2.stage2.workevaluation");
    }
    /// <summary>
    /// Starts at 0, advances only on falling frames and is never reset, so the failure event is
    /// posted at most once.
    /// </summary>
    float timeWaitting;
}
