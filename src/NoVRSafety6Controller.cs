/*
 * Configures stage 6 from serialized scene references, grouped by Header into the step that uses
 * them, and runs five NoVRSafetySim6 steps in order, starting only the first from Start.
 * FinishActivity is hooked to OnFinish in OnEnable and removed in OnDestroy. It shows the finish
 * dialog without touching the excavator.
 */
using NoVRSafetySim6;
using UnityEngine;
using UnityEngine.UI;

public class NoVRSafety6Controller : StageManager
{
    [Header("TurningAccident")]
    [SerializeField] GameObject yumbo;
    [SerializeField] GameObject bucket;
    [SerializeField] GameObject dirtPile;
    [SerializeField] GameObject truck;
    [SerializeField] GameObject dumperColliderGO;
    [SerializeField] GameObject worker;

    /// <summary>
    /// The same guide text goes to both TurningAccident and CarrySoilOnTruck.
    /// </summary>
    [SerializeField] string guide;

    [Header("LookWorkerShowSolution")]
    [SerializeField] GameObject solutionButton;
    [SerializeField] Image fadeImage;
    [SerializeField] Transform workerTarget;
    [SerializeField] string solution;

    [Header("GoOutYumbo")]
    [SerializeField] GameObject goOutYumboButton;   //按下硬體按鈕
    [SerializeField] GameObject choosePanel;

    [Header("MoveWorkerOutWorkAre")]
    [SerializeField] Transform hummanPlayerTarget;  //玩家移動平台
    [SerializeField] GameObject yumboCamera;
    [SerializeField] GameObject yumboController;
    [SerializeField] GameObject humanPlayer;
    [SerializeField] GameObject GoInYumboButton;    //按下進入挖土機按鈕
    [SerializeField] GameObject TalkButton;         //按下問話按鈕
    /// <summary>
    /// Passed on as a Transform, unlike workerTarget, whose position is read once at Start.
    /// </summary>
    [SerializeField] Transform workerTarget2;

    void Awake()
    {
        base.Awake();
    }

    void OnEnable()
    {
        OnFinish += FinishActivity;
    }

    void Start()
    {
        // The worker's position and workerTarget.position are read before any step starts, so the
        // step gets their scene values.
        tutorialSteps.Add(new TurningAccident(yumbo, bucket, dirtPile, truck, dumperColliderGO, worker,  fadeImage ,worker.transform.position, workerTarget.position, guide));
        // yumbo.transform.position is captured at Start as well.
        tutorialSteps.Add(new NoVRSafetySim6.LookWorkerShowSolution(yumbo, yumbo.transform.position, worker, worker.transform.position, solutionButton, fadeImage, workerTarget.position, solution));
        tutorialSteps.Add(new NoVRSafetySim6.GoOutYumbo(yumbo,goOutYumboButton, choosePanel,fadeImage));
        tutorialSteps.Add(new NoVRSafetySim6.MoveWorkerOutWorkArea(yumbo,yumboCamera,yumboController,humanPlayer,worker,TalkButton,GoInYumboButton, choosePanel,
                                                                   hummanPlayerTarget, workerTarget2, fadeImage));
        tutorialSteps.Add(new NoVRSafetySim6.CarrySoilOnTruck(yumbo, bucket, truck, dumperColliderGO, worker, guide));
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
    /// Only updates the UI; the excavator is left as it is.
    /// </summary>
    void FinishActivity()
{
        TextManager.SetText(DynamicTextName.FinishTitle, "message.FinishTutorial");
        GUIManager.ShowGUI(GUIName.FinishDialog);
    }
}
