/*
 * Runs stage 8. Driving is disabled at start. The worker walks while the excavator's w or s flag
 * is set and stops otherwise. After WorkerController reports a fall, the stage 6 collision alert
 * is shown every frame and the stage 8 solution board is shown once, 3 seconds later. Each frame,
 * when the bucket's centre is inside the dumper bounds and BucketShaveSoil allows soil to fall,
 * the truck soil effect starts and the bucket's digging flag is cleared.
 */
using System;
using UnityEngine;

public class Safety8Controller : MonoBehaviour
{
    public GameObject yumbo;
    public GameObject bucket;
    public GameObject dirtPile;
    public GameObject truck;
    public GameObject dumperColliderGO;
    public GameObject worker;
    private Collider bucketCollider;
    private Collider dirtPileCollider;
    private Vector3 bucketCenter;
    private BucketShaveSoil bucketScript;
    private TruckControl truckControl;
    private Excavator exScript;
    private Collider dumperCollider;
    private WorkerSetMove workerMoveScript;
    private WorkerController workerScript;
    private float time;
    private bool isDig;
    private bool showSotution;

    public Safety8Controller()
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
        dirtPileCollider = dirtPile.GetComponent<Collider>();
        bucketScript = bucket.GetComponent<BucketShaveSoil>();
        truckControl = truck.GetComponent<TruckControl>();
        dumperCollider = dumperColliderGO.GetComponent<BoxCollider>();
        exScript = yumbo.GetComponent<Excavator>();
        workerMoveScript = worker.GetComponent<WorkerSetMove>();
        workerScript = worker.GetComponent<WorkerController>();
        exScript.CanGoing = false;
        TextManager.SetText(DynamicTextName.Guide, "safetysim.stage8.guide");
        TextManager.SetText(DynamicTextName.InfoState, "safetysim.stage8.guide");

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
            // showSotution keeps the solution to a single showing. The alert above is still set
            // every frame while the worker is down.
            if (time > 3f && !showSotution)
            {
                TextManager.SetText(DynamicTextName.SolutionContent, "safetysim.stage8.solution");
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
        if (dumperCollider.bounds.Contains(bucketCenter) && bucketScript.isCanFallSoil)
        {
            truckControl.ActiveTruckSoilEffect(true);
            // Clearing isDigging ends the bucket's digging state in the same frame that the truck
            // effect is started.
            bucketScript.isDigging = false;
        }
    }
}
