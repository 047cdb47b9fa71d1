using SafetySim3;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stage 3 has two steps: a side-slip accident, then the solution on foot.
/// </summary>
public class NoVRSafety3Manager : StageManager
{
    public GameObject yumbo;
    public GameObject rope;
    public GameObject sandBag;
    public GameObject shovel;
    public GameObject yumboCamera;
    public GameObject yumboController;
    public GameObject humanPlayer;
    public GameObject solutionButton;
    public CheckColliderSandBag sandBagScript;  //砂包本身的碰撞檢查腳本
    public Image FadeImage;
    bool isFinish;
    Vector3 defaultYumboPos;
    Quaternion defaultYumboRot;
    Excavator exScript;

    void Awake()
    {
        base.Awake();
        // Subscribed in Awake and removed in OnDestroy, so each is run once for the object's
        // lifetime.
        OnFinish += FinishActivity;
        exScript = yumbo.GetComponent<Excavator>();
        var outline = shovel.GetComponent<cakeslice.Outline>();
        // The shovel outline starts hidden.
        outline.enabled = false;
    }

    void Start()
    {
        var sideSlip = new NoVRSafetySim3.SideSlipYumbo(yumbo, rope, sandBagScript, FadeImage);
        // The sand bag's pose is captured at Start, so the next step can put the bag back where the
        // scene placed it.
        var controlHuman = new NoVRSafetySim3.ControlHuman(yumbo, yumboCamera, yumboController, humanPlayer, rope, shovel, solutionButton, sandBag, sandBag.transform.position, sandBag.transform.rotation, FadeImage);
        tutorialSteps.Add(sideSlip);
        tutorialSteps.Add(controlHuman);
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

    void FinishActivity()
    {
        GUIManager.ShowGUI(GUIName.FinishDialog);
        TextManager.SetText(DynamicTextName.FinishTitle, "message.FinishTutorial");
        exScript.canWorking = false;
    }
}
