/*
 * Runs a single configurable step, PickMaterialObject, whose object name, text keys and pick count
 * come from the inspector. Update polls that step each frame. Because it is the only step,
 * NextStep always takes its final branch and finishes once the step has reported success for 5
 * seconds' worth of frames. Falling posts the failure result after 3 seconds of falling frames.
 * Both outcomes stop excavator input and show the collision, drop and dump totals.
 */
using UnityEngine;
using System.Collections.Generic;
using InControl;

public class Ver1Stage4Manager : MonoBehaviour
{
    public string objName;
    public string guideLocalizeKey;
    public string infoLocalizeKey;
    public string numberDropTitle;

    public GameObject volvo;
    public GameObject planeTruck;

    private int index;
    private float alertTime, timeWaitting;
    private YumboColliderScript YCScript;
    private Excavator exScript;
    private List<NextStepCondition> tutorialSteps = new List<NextStepCondition>();
    private bool isUpdate = true;

    public int MAX_PICK_OBJECT = 5;

    private void Awake()
    {
        var configControllers = FindObjectsOfType<ConfigControllerSetting>();

        if (configControllers.Length == 0)
        {
            SettingConfig.Instance.Init();
            ConfigControllerSetting.Instance.Init();
            HightScoreManager.Instance.Init();
        }

        InControlManager.Instance.Init();

        // These components are fetched in Awake so CheckYumboFalling can use exScript from the
        // first Update.
        exScript = volvo.GetComponent<Excavator>();

        YCScript = volvo.GetComponent<YumboColliderScript>();
    }

    private void Start()
    {
        var pickObj = new PickMaterialObject(volvo, planeTruck, guideLocalizeKey, infoLocalizeKey, objName, MAX_PICK_OBJECT);
        tutorialSteps.Add(pickObj);

        tutorialSteps[0].OnStart();
    }

    public void NextStep()
    {
        // With one step, index is 0 and Count - 1 is 0, so this branch runs only if Start adds
        // more steps.
        if (index < tutorialSteps.Count - 1)
        {
            tutorialSteps[index].OnComplete();
            tutorialSteps[++index].OnStart();
            isUpdate = true;
        }
        else if (tutorialSteps[index].CheckSuccess())
        {
            // timeWaitting grows only on frames where success holds. It is the same field
            // CheckYumboFalling adds to, so falling time and success time count toward one total.
            // At 60 frames per second, about 300 successful frames pass before the finish fires.
            timeWaitting += Time.deltaTime;
            if (timeWaitting > 5 && timeWaitting - Time.deltaTime <= 5)
            {
                // OnComplete and ShowFinishNotify run once, on the frame that passes the wait.
                tutorialSteps[index].OnComplete();
                ShowFinishNotify();
            }
        }
    }

    private void Update()
    {
        CheckYumboFalling();

        if (tutorialSteps[index].CheckSuccess())
        {
            // update end task
            if (isUpdate && index != tutorialSteps.Count - 1)
            {
                isUpdate = false;
            }

            NextStep();

        }
    }

    private void ShowFinishNotify()
    {
        SetFinishBoxTitle();

        exScript.canWorking = false;

        TextManager.SetText(DynamicTextName.Guide, "message.FinishTutorial");
        TextManager.SetText(DynamicTextName.NumberCollision, YCScript.totalCollision.ToString());
        TextManager.SetText(DynamicTextName.NumberDrop, YCScript.totalDrop.ToString());
        TextManager.SetText(DynamicTextName.NumberDump, YCScript.totalDump.ToString());

        this.PostEvent(EventID.FinishedNotify, true);

    }

    private void CheckYumboFalling()
    {
        if (!exScript.IsYumboFalling())
        {
            return;
        }

        SetFinishBoxTitle();

        exScript.canWorking = false;


        TextManager.SetText(DynamicTextName.Guide, "message.YumboFalling");
        TextManager.SetText(DynamicTextName.InfoState, "null");
        TextManager.SetText(DynamicTextName.NumberCollision, YCScript.totalCollision.ToString());
        TextManager.SetText(DynamicTextName.NumberDrop, YCScript.totalDrop.ToString());
        TextManager.SetText(DynamicTextName.NumberDump, YCScript.totalDump.ToString());

        timeWaitting += Time.deltaTime;
        // Like the finish wait, this posts once, on the frame where the shared timer first passes
        // 3.
        if (timeWaitting > 3 && timeWaitting - Time.deltaTime <= 3)
        {
            this.PostEvent(EventID.FinishedNotify, false);
        }
    }

    private void SetFinishBoxTitle()
    {
        // The drop title key comes from the inspector field numberDropTitle rather than a fixed
        // key.
        TextManager.SetText(DynamicTextName.NumberDropTitle, numberDropTitle);
        TextManager.SetText(DynamicTextName.EvaluationUnit, "null");
    }
}
