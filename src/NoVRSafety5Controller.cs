using DG.Tweening;
using NoVRSafetySim5;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stage 5: driving onto a board fails, the player checks on foot, gets back in, and repeats. The
/// header groups match the order of the steps.
/// </summary>
public class NoVRSafety5Controller : StageManager
{
    [Header("MoveDownFail")]
    public Image FadeImage;
    public GameObject yumbo;
    public GameObject broadDrop;
    public GameObject broadFake;
    public GameObject localDrop;
    public GameObject arrowGuide;
    public Vector3 startPoint;

    [Header("HumanCheck")]
    public Transform humanPlayerTarget; //玩家傳送點
    public GameObject yumboCamera;
    public GameObject yumboController;  //要注意開關
    public GameObject humanPlayer;
    public GameObject viewFocus;
    public GameObject solutionButton;
    public GameObject truck;
    public CheckGotoGoal checkGotoScript;

    [Header("SitInYumbo")]
    public GameObject goinYumboButton;  //按下進入挖土機按鈕
    public GameObject choosePanel;

    [Header("PlayAgain")]
    public GameObject finishTarget;

    Excavator exScript;
    /// <summary>
    /// index, waitTimeNextStep, timeWaitting and isUpdate are never read in this class.
    /// </summary>
    int index;
    float waitTimeNextStep;
    float timeWaitting;
    bool isUpdate=true;

    void Awake()
    {
        base.Awake();
        exScript = yumbo.GetComponent<Excavator>();

        OnFinish += FinishActivity;
    }

    void Start()
    {
        // startPoint comes from the Inspector, not from the yumbo's scene position.
        tutorialSteps.Add(new MoveDownFail( broadDrop,  broadFake,  localDrop, exScript, FadeImage, arrowGuide, startPoint, yumbo));
        tutorialSteps.Add(new HumanCheck(truck,  humanPlayer,  humanPlayerTarget,  yumboCamera,  viewFocus,  solutionButton,  yumboController,  FadeImage));
        tutorialSteps.Add(new SitInYumbo(yumbo,  humanPlayer,  goinYumboButton,  choosePanel, FadeImage));
        tutorialSteps.Add(new PlayAgain( broadDrop,  broadFake,  localDrop, finishTarget,   FadeImage,  humanPlayer, yumboController, yumboCamera,       arrowGuide, exScript));
        tutorialSteps[0].OnStart();
    }

    void Update()
    {
        base.Update();
    }

    void OnDestroy()
    {
        OnFinish -= FinishActivity;
    }


    /// <summary>
    /// Like stages 6 to 8, this one does not set canWorking to false, so the excavator stays
    /// operable behind the finish dialog.
    /// </summary>
    void FinishActivity()
    {
        TextManager.SetText(DynamicTextName.FinishTitle, "message.FinishTutorial");
        GUIManager.ShowGUI(GUIName.FinishDialog);
    }
}
