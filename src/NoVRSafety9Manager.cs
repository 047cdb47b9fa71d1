/*
 * Sets up stage 9 as seven NoVRSafetySim9 steps run in order. Awake hooks FinishActivity to
 * OnFinish, caches the Excavator and switches off the excavator's NavMeshObstacle. Start hides the
 * instructor's outline, queues the steps and starts only the first.
 */
using cakeslice;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class NoVRSafety9Manager : StageManager
{
    public GameObject worker; //在挖土機工作範圍內的工人
    public GameObject yumbo;
    public GameObject Instructor;
    public GameObject yumboCamera; //在挖土機內看的畫面
    public GameObject yumboController;  //要注意開關
    public GameObject humanPlayer;
    public GameObject GoOutYumboButton;  //按下離開挖土機按鈕
    public GameObject GoInYumboButton;  //按下進入挖土機按鈕
    public GameObject TalkButton; //按下問話按鈕
    public GameObject choosePanel; //有問話,進入挖土機的按鈕的Panel
    public Transform humanPlayerTarget; //玩家傳送點
    public Image FadeImage;

    Excavator exScript;
    /// <summary>
    /// Cached in Awake only so it can be disabled there.
    /// </summary>
    NavMeshObstacle exObs;

    void Awake()
    {
        base.Awake();
        OnFinish += FinishActivity;
        exScript = yumbo.GetComponent<Excavator>();
        exObs = yumbo.GetComponent<NavMeshObstacle>();
        // The excavator's NavMeshObstacle starts disabled, so it does not carve the navmesh for
        // on-foot agents until GoOutYumbo turns it back on.
        exObs.enabled = false;
    }

    void Start()
    {
        // The instructor stays unhighlighted until RequestInstructor turns its outline on.
        Instructor.GetComponent<InteractiveOutlineEffect>().ActiveOutline(false);
        // GoStraight runs twice, before and after the instructor is consulted.
        tutorialSteps.Add(new NoVRSafetySim9.GoStraight(yumbo, worker));
        tutorialSteps.Add(new NoVRSafetySim9.GoBack(yumbo, worker));
        tutorialSteps.Add(new NoVRSafetySim9.GoOutYumbo(yumbo, GoOutYumboButton, choosePanel, FadeImage));
        tutorialSteps.Add(new NoVRSafetySim9.RequestInstructor(yumbo, Instructor, yumboCamera, yumboController,
                                                               humanPlayer, humanPlayerTarget, TalkButton, GoInYumboButton, choosePanel, FadeImage));
        tutorialSteps.Add(new NoVRSafetySim9.FadeOut(FadeImage));
        tutorialSteps.Add(new NoVRSafetySim9.GoStraight(yumbo, worker));
        tutorialSteps.Add(new NoVRSafetySim9.GoBackToComplete(yumbo,Instructor));

        tutorialSteps[0].OnStart();
    }

    void FinishActivity()
    {
        GUIManager.ShowGUI(GUIName.FinishDialog);
        TextManager.SetText(DynamicTextName.FinishTitle, "message.FinishTutorial");
        // Unlike stages 6 to 8, this stage also clears canWorking when it finishes.
        exScript.canWorking = false;
    }

    void OnDestroy()
    {
        OnFinish -= FinishActivity;
    }
}
