/*
 * Locks the excavator's travel while the worker walks back and forth only when the excavator's w
 * or s flag is set, and ends after the worker has fallen. OnStart caches components, hides the
 * bucket's soil, sets CanGoing to false, removes the worker outline and sets the guide text. Each
 * CheckSuccess call first starts the truck soil effect when the bucket centre is inside the dumper
 * box and soil can fall. It then either plays the fall and runs the alert sequence or drives the
 * worker's patrol. The result is isComplete, which SuccessAction sets after more than 3 seconds of
 * accumulated time and a finished fade-in.
 */
using cakeslice;
using UnityEngine;
using UnityEngine.UI;

namespace NoVRSafetySim6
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
        private Collider dumperCollider;
        private Excavator exScript;
        /// <summary>
        /// Seconds summed from Time.deltaTime on each SuccessAction call; it is not reset in the
        /// code shown.
        /// </summary>
        private float time;
        private bool isComplete;
        private WorkerController workerScript;
        private InteractiveOutlineEffect outlineScript;
        private Vector3 workerDefaultPos;
        private Vector3 workerTarget;
        /// <summary>
        /// Point the worker is walking to; OnStart sets it to workerTarget and SetMoveTarget flips
        /// it.
        /// </summary>
        private Vector3 currentTarget;

        private string guide;

        public TurningAccident(
            GameObject _yumbo, 
            GameObject _bucket, 
            GameObject _dirtPile, 
            GameObject _truck,
            GameObject _dumperColliderGO, 
            GameObject _worker, 
            Image _FadeImage,
            Vector3 _workerDefaultPos,
            Vector3 _workerTarget, 
            string _guide)
        {
            yumbo = _yumbo; 
            bucket = _bucket; 
            dirtPile = _dirtPile; 
            truck = _truck; 
            dumperColliderGO = _dumperColliderGO;
            worker = _worker; 
            FadeImage = _FadeImage;
            workerDefaultPos = _workerDefaultPos;
            workerTarget = _workerTarget;
            guide = _guide;
        }
        public override void OnStart()
        {
            currentTarget = workerTarget;
            bucketCollider = bucket.GetComponent<Collider>();
            bucketScript = bucket.GetComponent<BucketShaveSoil>();
            bucketScript.bucketSoil.SetActive(false);
            truckControl = truck.GetComponent<TruckControl>();
            // Fetched as a BoxCollider but stored as a Collider; only its bounds are used.
            dumperCollider = dumperColliderGO.GetComponent<BoxCollider>();
            exScript = yumbo.GetComponent<Excavator>();
            exScript.CanGoing = false;

            workerScript = worker.GetComponent<WorkerController>();
            outlineScript = worker.GetComponent<InteractiveOutlineEffect>();
            outlineScript.ActiveOutline(false);

            TextManager.SetText(DynamicTextName.Guide, guide);
            TextManager.SetText(DynamicTextName.InfoState, guide);
        }

        public override bool CheckSuccess()
        {
            CheckFallSoil();
            if (workerScript.isFall)
            {
                // Falling and SuccessAction run on every check once isFall is set, not just the
                // first time.
                workerScript.Falling();
                SuccessAction();
            }
            else
            {
                ControlWorker();
            }
            return isComplete;
        }
        public override void OnComplete()
        {
            base.OnComplete();
        }

        private void SuccessAction()
        {
            // Showing the dialog only when it is inactive avoids reshowing it on each call, but if
            // it is closed early it opens again.
            if (!GUIManager.IsGUIActive(GUIName.AlertDialog))
            {
                TextManager.SetText(DynamicTextName.Alert, "safetysim.stage6.alert_collision_worker");
                GUIManager.ShowGUI(GUIName.AlertDialog);
            }
            time += Time.deltaTime;
            // && short-circuits, so WasFadedIn is not consulted until time passes 3. Example: at
            // 60 frames per second each call adds about 0.0167, so that happens after about 181
            // calls.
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
            // The worker walks only while the Excavator's w or s flag is set and is stopped on
            // every other call.
            if (exScript.w || exScript.s)
            {
                Debug.Log("worker move");
                SetMoveTarget(workerDefaultPos, workerTarget);
            }
            else
            {
                workerScript.Stop();
            }
        }
        private void CheckFallSoil()
        {
            bucketCenter = bucketCollider.bounds.center;
            // The bucket collider's bounds centre is tested against the axis-aligned dumper
            // bounds. Example: a centre at (1,2,3) lies inside bounds from (0,0,0) to (4,4,4).
            if (dumperCollider.bounds.Contains(bucketCenter) && bucketScript.isCanFallSoil)
            {
                truckControl.ActiveTruckSoilEffect(true);
            }
        }

        /// <summary>
        /// Ping-pong: currentTarget flips to the other point only when WasMoveToTarget reports
        /// arrival, and Move is reissued every call. Example: it starts at workerTarget (tar2) and
        /// switches to workerDefaultPos once the worker arrives. If currentTarget equals neither
        /// argument, it never flips.
        /// </summary>
        private void SetMoveTarget(Vector3 tar1, Vector3 tar2)
        {
            if (currentTarget == tar1 && workerScript.WasMoveToTarget(tar1))
            {
                currentTarget = tar2;
            }
            else if (currentTarget == tar2 && workerScript.WasMoveToTarget(tar2))
            {
                currentTarget = tar1;
            }
            workerScript.Move(currentTarget);
        }



    }
}
