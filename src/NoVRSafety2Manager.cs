/*
 * Builds and runs stage 2 as a chain of ten tutorial steps around the excavator, two rocks, two
 * ropes and a worker. Awake caches the Excavator and hides the worker's outlines. Start queues the
 * steps and starts only the first. FinishActivity is hooked to OnFinish for the life of the
 * component; it shows the finish dialog and stops the excavator.
 */
using cakeslice;
using SafetySim2;
using UnityEngine;
using UnityEngine.UI;

public class NoVRSafety2Manager : StageManager
{
    public GameObject yumbo;
    public GameObject shovel;
    public GameObject rope;
    public GameObject ropeReplace;  //手上拿的替換抓取吊掛
    public GameObject arrow;
    public GameObject rock;
    public GameObject rock2;
    public GameObject worker;
    public GameObject checkCollArea;
    public Transform workerTarget;
    public GameObject solutionButton;   //看下一個任務的說明
    public Image FadeImage;
    public GameObject yumboCamera;
    public GameObject yumboController;
    public GameObject humanPlayer;
    public GameObject TalkButton;
    public GameObject GoInYumboButton;  //按下進入挖土機按鈕
    public GameObject GoOutYumboButton;
    public GameObject choosePanel;
    public Transform humanPlayerTarget;
    Excavator exScript;


    void Awake()
    {
        base.Awake();
        exScript = yumbo.GetComponent<Excavator>();
        ActiveOutline(false);
    }

    void OnEnable()
    {
        // FinishActivity is added when the component is enabled and removed in OnDestroy.
        OnFinish += FinishActivity;
    }

    //1. 先循循善誘對方去吊東西
    //2. 靠近對方，對方準備挖土
    //3. 對方在吊掛中，自己進入工作範圍 -> 看兩題solution
    //4. 對方持續吊掛
    //5. 出去工作範圍 ->  離開後玩家即可说话
    //6. 瞬間移動到玩家面前，看到對方正在工作
    //7. 投影片
    //8. 切回原點
    void Start()
    {
        exScript.canL = exScript.canJ = false;
        tutorialSteps.Add(new PickRockUp(yumbo, rope, arrow, rock, worker, checkCollArea));
        tutorialSteps.Add(new MoveRockIntoPlaneTruck(rock, rope, worker, workerTarget));
        // PickRockUp runs three times; this run uses the held replacement rope and the second
        // rock.
        tutorialSteps.Add(new PickRockUp(yumbo, ropeReplace, arrow, rock2, worker, checkCollArea));
        tutorialSteps.Add(new NoVRMovecolliderWorker(yumbo, shovel, arrow, worker, rock2, ropeReplace, FadeImage));
        // These positions are read before any step starts, so this step gets the scene's starting
        // poses of the excavator, worker and rock, not where earlier steps leave them.
        tutorialSteps.Add(new LookWorkerShowSolution(yumbo, yumbo.transform.position, worker, worker.transform.position, rock, rock.transform.position, solutionButton, FadeImage));
        tutorialSteps.Add(new PickRockUp(yumbo, rope, arrow, rock, worker, checkCollArea));
        tutorialSteps.Add(new GoOutYumbo(yumbo, GoOutYumboButton, choosePanel, FadeImage));
        tutorialSteps.Add(new MoveWorkerOutWorkArea(yumbo, yumboCamera, yumboController, humanPlayer, worker, TalkButton, GoInYumboButton, choosePanel, humanPlayerTarget, worker.transform.position, FadeImage));
        tutorialSteps.Add(new FadedOut(FadeImage));
        tutorialSteps.Add(new MoveRockIntoPlaneTruck(rock, rope, worker, workerTarget));
        tutorialSteps[0].OnStart();

    }

    void Update()
    {
        base.Update();
    }

    void FinishActivity()
    {
        GUIManager.ShowGUI(GUIName.FinishDialog);
        TextManager.SetText(DynamicTextName.FinishTitle, "message.FinishTutorial");
        // Unlike stages 6 to 8, this stage also clears canWorking when it finishes.
        exScript.canWorking = false;
    }

    /// <summary>
    /// Sets enabled on every Outline on the worker and its children; GetComponentsInChildren
    /// without includeInactive skips inactive children, so their outlines are left as they are.
    /// </summary>
    void ActiveOutline(bool _isActive)
    {
        cakeslice.Outline[] outlines = worker.GetComponentsInChildren<cakeslice.Outline>();
        foreach (var line in outlines)
        {
            line.enabled = _isActive;
        }
    }

    void OnDestroy()
    {
        OnFinish -= FinishActivity;
    }
}
