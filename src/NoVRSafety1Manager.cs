using System.Collections;
using NoVRSafetySim1;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stage 1 runs as a chain of steps: the accident, tying the wire on foot, getting back in, then
/// the replay. The yumbo start position is kept so the replay can reset the machine.
/// </summary>
public class NoVRSafety1Manager : StageManager
{
    public GameObject Arrow;  //任務引導的箭頭
    public GameObject GoalPoint;  //玩家要把鐵鍊繫上的地方
    public GameObject yumbo;  //怪手
    public GameObject yumboCamera;
    public GameObject yumboController;
    public GameObject humanPlayer;
    public Transform humanPlayerTarget;
    public ElectricalWireCollision wireScript;  //碰撞到的電線的腳本
    public Image FadeImage;
    public GameObject solutionButton;   //看下一個任務的說明
    public GameObject goinYumboButton;   //按下進入挖土機按鈕
    public GameObject WireView; //phase1,2 path2 繫電線時看的畫面
    public GameObject choosePanel;
    public GameObject Wire;
    Excavator exScript;
    Vector3 defaultYumboPos;

    void Awake()
    {
        base.Awake();
        exScript = yumbo.GetComponent<Excavator>();
        // This is read in Awake, before any step moves the excavator, so PlayAgainAccident
        // receives the true starting pose.
        defaultYumboPos = yumbo.transform.position;
        var outline = Wire.GetComponent<cakeslice.Outline>();
        // The wire outline starts off; ControlHuman turns it on when the wire becomes the target.
        outline.enabled = false;
    }

    void Start()
    {
        var cutOffWire = new CutOffWire(exScript, Arrow, GoalPoint, wireScript, FadeImage);
        var tieWire = new ControlHuman(humanPlayer, humanPlayerTarget, yumboCamera, yumboController, FadeImage, solutionButton, Wire, WireView);
        var goInYumbo = new SitInYumbo(yumbo, humanPlayer, goinYumboButton, choosePanel, wireScript, FadeImage);
        var playAgain = new PlayAgainAccident(yumbo, defaultYumboPos, yumboCamera, yumboController, humanPlayer, Wire, wireScript, GoalPoint, FadeImage);

        tutorialSteps.Add(cutOffWire);
        tutorialSteps.Add(tieWire);
        tutorialSteps.Add(goInYumbo);
        tutorialSteps.Add(playAgain);
       // Only the first step is started here. StageManager.NextStep starts the later steps one by
       // one as each succeeds.
       tutorialSteps[0].OnStart();

    }

    void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Nothing in this class starts this coroutine. If started, it waits 5 s, then shows the
    /// solution and records stage 1 as completed in PlayerPrefs.
    /// </summary>
    IEnumerator ShowSolution()
    {
        yield return new WaitForSeconds(5);
        GUIManager.ShowGUI(GUIName.SolutionBoard);
        TextManager.SetText(DynamicTextName.SolutionContent, "safetysim.stage1.solution");
        PlayerPrefs.SetInt("SafetySimStage1", 1);
    }
}
