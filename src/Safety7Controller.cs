/*
 * Runs stage 7. Driving is disabled at start. The worker walks while the excavator's w or s flag
 * is set and stops otherwise. After WorkerController reports a fall, the stage 6 collision alert
 * is shown every frame and the stage 7 solution board is shown once, 3 seconds later. Every frame
 * it also starts the truck soil effect when the bucket's centre is inside the dumper bounds and
 * BucketShaveSoil allows soil to fall.
 */
using System;
using UnityEngine;

public class Safety7Controller : MonoBehaviour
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
    private float time;
    private bool isDig;
    private bool showSotution;

    private WorkerSetMove workerMoveScript;
    private WorkerController workerScript;

    public Safety7Controller()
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
        exScript.CanGoing = false;
        workerMoveScript = worker.GetComponent<WorkerSetMove>();
        workerScript = worker.GetComponent<WorkerController>();
        TextManager.SetText(DynamicTextName.Guide, "safetysim.stage7.guide");
        TextManager.SetText(DynamicTextName.InfoState, "safetysim.stage7.guide");
    }

    // Update is called once per frame
    void Update()
    {
        checkFallSoil();
        if (workerScript.isFall)
        {
            TextManager.SetText(DynamicTextName.Alert, "safetysim.stage6.alert_collision_worker");
            GUIManager.ShowGUI(GUIName.AlertDialog);
            // Example: at 60 fps, time gains about 0.017 per frame, so the solution appears about
            // 180 frames after the fall. The timer is never reset here.
            time += Time.deltaTime;
            if(time > 3f && !showSotution)
            {
                TextManager.SetText(DynamicTextName.SolutionContent, "safetysim.stage7.solution");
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
        // The bucket centre is recomputed from its bounds every frame. This method only ever turns
        // the truck effect on, never off.
        if (dumperCollider.bounds.Contains(bucketCenter) && bucketScript.isCanFallSoil)
        {
            truckControl.ActiveTruckSoilEffect(true);
        }
    }
}
