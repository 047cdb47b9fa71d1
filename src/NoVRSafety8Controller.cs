/*
 * Runs stage 8 from serialized private references, sorted by Header into the step that uses them.
 * Start queues five tutorial steps and starts the first. FinishActivity joins OnFinish when the
 * component is enabled and leaves it on destroy. It writes the finish title and then shows the
 * finish dialog.
 */
using NoVRSafetySim6;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The step chain is the same as stages 6 and 7.
/// </summary>
public class NoVRSafety8Controller : StageManager
{
    [Header("TurningAccident")]
    [SerializeField] Transform workerTarget;
    [SerializeField] GameObject yumbo;
    [SerializeField] GameObject bucket;
    [SerializeField] GameObject dirtPile;
    [SerializeField] GameObject truck;
    [SerializeField] GameObject dumperColliderGO;
    [SerializeField] GameObject worker;

    [SerializeField] string guide;

    [Header("LookWorkerShowSolution")]
    [SerializeField] GameObject solutionButton;
    [SerializeField] Image fadeImage;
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
    [SerializeField] GameObject TalkButton; //按下問話按鈕
    /// <summary>
    /// Given to MoveWorkerOutWorkArea as a Transform rather than as a copied position.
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
        // The Vector3 values are copied at this point, so each step keeps the worker's and
        // target's scene positions even after the objects move.
        tutorialSteps.Add(new TurningAccident(yumbo, bucket, dirtPile, truck, dumperColliderGO, worker, fadeImage, worker.transform.position, workerTarget.position, guide));
        tutorialSteps.Add(new NoVRSafetySim6.LookWorkerShowSolution(yumbo, yumbo.transform.position, worker, worker.transform.position, solutionButton, fadeImage, workerTarget.position, solution));
        tutorialSteps.Add(new NoVRSafetySim6.GoOutYumbo(yumbo, goOutYumboButton, choosePanel, fadeImage));
        tutorialSteps.Add(new NoVRSafetySim6.MoveWorkerOutWorkArea(yumbo, yumboCamera, yumboController, humanPlayer, worker, TalkButton, GoInYumboButton, choosePanel,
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
    /// Nothing changes on the excavator here, so its canWorking flag stays as it was.
    /// </summary>
    void FinishActivity()
    {
        TextManager.SetText(DynamicTextName.FinishTitle, "message.FinishTutorial");
        GUIManager.ShowGUI(GUIName.FinishDialog);
    }
}
