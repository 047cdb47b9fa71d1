/*
 * Completes a step once the worker falls, driving the worker through HumanManage and WorkerManager
 * components: WorkerManager is thawed while the excavator's w or s flag is set and frozen
 * otherwise. Each CheckSuccess call updates the worker first, then starts the truck soil effect
 * when the bucket centre is inside the dumper box and soil can fall. If HumanManage reports
 * isFalling, the call then runs the alert sequence. The step completes once that sequence has
 * accumulated more than 3 seconds and WasFadedIn(FadeImage, 1) is true. OnStart locks excavator
 * travel and sets the guide text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NoVRSafetySim7
{
    public class TurningAccident : NextStepCondition
    {
        private GameObject yumbo;
        private GameObject bucket;
        private GameObject dirtPile;
        private GameObject truck;
        private GameObject dumperColliderGO;
        private GameObject worker;
        private Image FadeImage;
        private Collider bucketCollider;
        private Vector3 bucketCenter;
        private BucketShaveSoil bucketScript;
        private TruckControl truckControl;
        /// <summary>
        /// Both components come from the same worker object: HumanManage gives the fall state and
        /// WorkerManager the freeze control.
        /// </summary>
        private HumanManage humanScript;
        private WorkerManager workerScript;
        private Collider dumperCollider;
        private Excavator exScript;
        /// <summary>
        /// Seconds summed from Time.deltaTime on each SuccessAction call.
        /// </summary>
        private float time;
        private bool isComplete;
        public TurningAccident(GameObject _yumbo, GameObject _bucket, GameObject _dirtPile, GameObject _truck,
            GameObject _dumperColliderGO, GameObject _worker, Image _FadeImage)
        {
            yumbo = _yumbo; bucket = _bucket; dirtPile = _dirtPile; truck = _truck; dumperColliderGO = _dumperColliderGO;
            worker = _worker; FadeImage = _FadeImage;
        }
        public override void OnStart()
        {
            bucketCollider = bucket.GetComponent<Collider>();
            bucketScript = bucket.GetComponent<BucketShaveSoil>();
            truckControl = truck.GetComponent<TruckControl>();
            dumperCollider = dumperColliderGO.GetComponent<BoxCollider>();
            humanScript = worker.GetComponent<HumanManage>();
            workerScript = worker.GetComponent<WorkerManager>();

            exScript = yumbo.GetComponent<Excavator>();
            exScript.CanGoing = false;

            TextManager.SetText(DynamicTextName.Guide, "safetysim.stage6.guide");
            TextManager.SetText(DynamicTextName.InfoState, "safetysim.stage6.guide");
        }

        public override bool CheckSuccess()
        {
            // Worker control runs before the fall check, so on the call where isFalling turns true
            // the worker has already been thawed or frozen.
            ControlWorker();
            CheckFallSoil();
            if (humanScript.isFalling)
            {
                SuccessAction();
            }
            return isComplete;
        }
        public override void OnComplete()
        {
            base.OnComplete();
        }
        private void SuccessAction()
        {
            // The dialog is shown once and then left up; it opens again if it is closed while the
            // worker is falling.
            if (!GUIManager.IsGUIActive(GUIName.AlertDialog))
            {
                TextManager.SetText(DynamicTextName.Alert, "safetysim.stage6.alert_collision_worker");
                GUIManager.ShowGUI(GUIName.AlertDialog);
            }
            time += Time.deltaTime;
            // Example at 30 frames per second: each call adds about 0.033, so time passes 3 around
            // the 91st falling call, and from then on WasFadedIn is polled on each call.
            if (time > 3 && WasFadedIn(FadeImage, 1))
            {
                if (GUIManager.IsGUIActive(GUIName.AlertDialog))
                {
                    TextManager.SetText(DynamicTextName.Alert, "null");
                    GUIManager.HideGUI(GUIName.AlertDialog);
                }
                isComplete = true;
            }
        }

        private void ControlWorker()
        {
            if (exScript.w || exScript.s)
            {
                workerScript.Thawing();
            }
            else
            {
                // Freeze is called on every check where neither flag is set, not only when the
                // input changes.
                workerScript.Freeze();
            }
        }
        private void CheckFallSoil()
        {
            bucketCenter = bucketCollider.bounds.center;
            if (dumperCollider.bounds.Contains(bucketCenter) && bucketScript.isCanFallSoil)
            {
                truckControl.ActiveTruckSoilEffect(true);
            }
        }
    }
}
