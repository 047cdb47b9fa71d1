/*
 * Runs stage 6. Driving is switched off at start. A worker walks while the excavator's w or s flag
 * is set and stops otherwise. Once WorkerController reports a fall, the alert is shown every frame
 * and the solution board is shown once, 5 seconds later. Every frame it also turns on the truck's
 * soil effect when the bucket is over the dumper and BucketShaveSoil allows soil to fall.
 */
using System;
using UnityEngine;

public class Safety6Controller : MonoBehaviour
{
    public GameObject yumbo;
    public GameObject bucket;
    public GameObject dirtPile;
    public GameObject truck;
    public GameObject dumperColliderGO;
    public GameObject worker;
    private Collider bucketCollider;
    private Vector3 bucketCenter;
    private BucketShaveSoil bucketScript;
    private TruckControl truckControl;
    private Collider dumperCollider;
    private Excavator exScript;
    private float time;
    private float timeShowSolution;
    private bool isDig;
    private bool showSotution;

    private WorkerSetMove workerMoveScript;
    private WorkerController workerScript;

    public Safety6Controller()
    {
    }

    void Awake()
    {
        // The setting singletons are initialised only when the scene has no
        // ConfigControllerSetting. Input is initialised in either case.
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
        bucketCollider = bucket.GetComponent<Collider>();
        bucketScript = bucket.GetComponent<BucketShaveSoil>();
        truckControl = truck.GetComponent<TruckControl>();
        dumperCollider = dumperColliderGO.GetComponent<BoxCollider>();
        workerMoveScript = worker.GetComponent<WorkerSetMove>();
        workerScript = worker.GetComponent<WorkerController>();
        exScript = yumbo.GetComponent<Excavator>();
        exScript.CanGoing = false;
        TextManager.SetText(DynamicTextName.Guide, "safetysim.stage6.guide");
        TextManager.SetText(DynamicTextName.InfoState, "safetysim.stage6.guide");
    }

    // Update is called once per frame
    void Update()
    {
        checkFallSoil();
        if (workerScript.isFall)
        {
            TextManager.SetText(DynamicTextName.Alert, "safetysim.stage6.alert_collision_worker");
            GUIManager.ShowGUI(GUIName.AlertDialog);
            time += Time.deltaTime;
            // The alert is set again every frame while the worker is down. showSotution makes the
            // solution appear only the first time the timer passes 5 s.
            if (time > 5f && !showSotution)
            {
                TextManager.SetText(DynamicTextName.SolutionContent, "safetysim.stage6.solution");
                GUIManager.ShowGUI(GUIName.SolutionBoard);
                showSotution = true;
            }
        }
        else if (exScript.w || exScript.s)
        {
            workerMoveScript.isMove = true;
        }
        else
        {
            workerMoveScript.isMove = false;
        }

    }

    void checkFallSoil()
    {
        bucketCenter = bucketCollider.bounds.center;
        // Bounds.Contains tests the bucket collider's centre against the axis-aligned box around
        // the dumper collider, not against its exact shape.
        if (dumperCollider.bounds.Contains(bucketCenter) && bucketScript.isCanFallSoil)
        {
            truckControl.ActiveTruckSoilEffect(true);
        }
    }
}
