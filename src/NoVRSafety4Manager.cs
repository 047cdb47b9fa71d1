/*
 * Sets up stage 4 as eight chained tutorial steps, most from NoVRSafetySim4, with the walk-out and
 * fade steps taken from SafetySim2. Awake hooks FinishActivity to OnFinish, caches the Excavator
 * and hides the worker's outlines. Start queues the steps and starts only the first. OnDestroy
 * unhooks FinishActivity again.
 */
using cakeslice;
using UnityEngine;
using UnityEngine.UI;

public class NoVRSafety4Manager: StageManager
{
    public GameObject yumbo;
    public GameObject worker;  //對方
    public GameObject solutionButton;
    public  Transform workerTarget;  //工人的目的地
    public GameObject yumboCamera;
    public GameObject yumboController;  //要注意開關
    public GameObject humanPlayer;
    public GameObject TalkButton;
    public GameObject GoInYumboButton;  //按下進入挖土機按鈕
    public GameObject GoOutYumboButton;
    public GameObject choosePanel;
    public Transform humanPlayerTarget; //玩家傳送點
    public Image FadeImage;
    Excavator exScript;
    YumboColliderScript YCScript;
    AudioSource workerSource;

    void Awake()
    {
        base.Awake();
        OnFinish += FinishActivity;
        exScript = yumbo.GetComponent<Excavator>();
        // The worker's outlines, including those on its active children, start hidden.
        ActiveOutline(false);
    }

    void Start()
    {
        tutorialSteps.Add(new NoVRSafetySim4.GoStraight(yumbo));
        tutorialSteps.Add(new NoVRSafetySim4.GoBack(yumbo, worker, workerTarget, FadeImage));
        // The excavator's and worker's starting positions are captured here, before the first step
        // can move either.
        tutorialSteps.Add(new NoVRSafetySim4.LookWorkerShowSolution(yumbo, yumbo.transform.position, worker, worker.transform.position, solutionButton, FadeImage));
        tutorialSteps.Add(new NoVRSafetySim4.GoStraight(yumbo));
        tutorialSteps.Add(new NoVRSafetySim4.GoOutYumbo(yumbo, worker, workerTarget, GoOutYumboButton, choosePanel, FadeImage));
        // worker.transform.position is also read at Start, so this step receives the worker's
        // scene position.
        tutorialSteps.Add(new SafetySim2.MoveWorkerOutWorkArea(yumbo, yumboCamera, yumboController,
            humanPlayer, worker, TalkButton, GoInYumboButton, choosePanel, humanPlayerTarget, worker.transform.position, FadeImage));
        tutorialSteps.Add(new SafetySim2.FadedOut(FadeImage));
        tutorialSteps.Add(new NoVRSafetySim4.GoBackToComplete(yumbo));
        tutorialSteps[0].OnStart();
    }

    void Update()
    {
        base.Update();
    }

    void ActiveOutline(bool _isActive)
    {
        cakeslice.Outline[] outlines = worker.GetComponentsInChildren<cakeslice.Outline>();
        foreach (var line in outlines)
        {
            line.enabled = _isActive;
        }
    }

    void FinishActivity()
    {
        GUIManager.ShowGUI(GUIName.FinishDialog);
        TextManager.SetText(DynamicTextName.FinishTitle, "message.FinishTutorial");
        exScript.canWorking = false;
    }

    void OnDestroy()
    {
        OnFinish -= FinishActivity;
    }
}
