/*
 * Runs a drive-forward-then-back stage. Until the excavator's z falls below -192, it may drive
 * only while both forward controls are held and the worker has not fallen. After that the
 * wasGoStraight flag latches, and only both backward controls let it drive. While it drives,
 * FakeShaking tilts it a little each frame. The worker moves while IsYumboWorking is true. A fall
 * shows the alert, and after 3 s the solution is shown once.
 */
using UnityEngine;

public class Safety9Controller : MonoBehaviour
{
    public GameObject worker;
    public GameObject yumbo;
    private Excavator exScript;
    private bool showSotution;
    private bool wasGoStraight = false;
    private float time;
    private WorkerSetMove workerMoveScript;
    private WorkerController workerScript;
    private float speed = 1f;

    public Safety9Controller()
    {

    }

    void Awake()
    {
        // Components are cached in Awake, before the config check, so they are ready before Start
        // sets the guide text.
        exScript = yumbo.GetComponent<Excavator>();
        exScript.CanGoing = false;
        workerMoveScript = worker.GetComponent<WorkerSetMove>();
        workerScript = worker.GetComponent<WorkerController>();

        ConfigControllerSetting[] configControllers = FindObjectsOfType<ConfigControllerSetting>();
        if (configControllers.Length == 0)
        {
            SettingConfig.Instance.Init();
            ConfigControllerSetting.Instance.Init();
        }
        InControl.InControlManager.Instance.Init();
    }

    // Start is called before the first frame update
    void Start()
    {
        TextManager.SetText(DynamicTextName.Guide, "safetysim.stage4.GoStraight");
        TextManager.SetText(DynamicTextName.InfoState, "safetysim.stage4.GoStraight");
    }

    // Update is called once per frame
    void Update()
    {
        if (CheckCompleteGoStraight())
        {
            wasGoStraight = true;
        }
        else if (exScript.isPressForLeft && exScript.isPressForRight && !workerScript.isFall)
        {
            FakeShaking();
            exScript.CanGoing = true;
        }
        else
        {
            exScript.CanGoing = false;
        }

        // This block runs after the forward checks in the same frame. Once wasGoStraight is set,
        // it has the last word on CanGoing.
        if (wasGoStraight)
        {
            TextManager.SetText(DynamicTextName.Guide, "safetysim.stage9.GoBack");
            TextManager.SetText(DynamicTextName.InfoState, "safetysim.stage9.GoBack");
            if (exScript.isPressBackLeft && exScript.isPressBackRight && !workerScript.isFall)
            {
               FakeShaking();
                exScript.CanGoing = true;
            }
            else
            {
                exScript.CanGoing = false;
            }
        }

        if (workerScript.isFall)
        {
            TextManager.SetText(DynamicTextName.Alert, "safetysim.stage6.alert_collision_worker");
            GUIManager.ShowGUI(GUIName.AlertDialog);
            time += Time.deltaTime;
            if (time > 3f && !showSotution)
            {
                TextManager.SetText(DynamicTextName.SolutionContent, "safetysim.stage9.solution");
                GUIManager.ShowGUI(GUIName.SolutionBoard);
                showSotution = true;
            }
        }
        else if (exScript.IsYumboWorking())
        {
            workerMoveScript.isMove = true;
        }
        else
        {
            workerMoveScript.isMove = false;
        }
    }

    void FakeShaking()
    {
        Quaternion startRotation = yumbo.transform.rotation;
        // Each call tilts by a fraction of a 15-degree turn on x and y, then by the same fraction
        // of the opposite turn from the new rotation. The fraction is Time.deltaTime * speed, so
        // at 60 fps with speed 1 it is about 0.017.
        Quaternion endRotation = startRotation * Quaternion.Euler(15, 15, 0);

        yumbo.transform.rotation = Quaternion.Slerp(startRotation, endRotation, Time.deltaTime * speed);

        startRotation = yumbo.transform.rotation;
        endRotation = startRotation * Quaternion.Euler(-15, -15, 0);

        yumbo.transform.rotation = Quaternion.Slerp(startRotation, endRotation, Time.deltaTime * speed);
    }

    bool CheckCompleteGoStraight()
    {
        // Only z is tested. Any position with z below -192 counts as done, whatever x and y are.
        if(yumbo.transform.position.z < -192f)
        {
            return true;
        }

        return false;
    }
}
