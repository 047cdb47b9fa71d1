/*
 * A step that completes when the excavator drops soil into a truck. OnStart turns on work mode and
 * caches the bucket's collider and soil script, the truck control and the dumper's box collider.
 * It also turns off the worker's outline and shows the guide key passed in. Each frame the bucket
 * collider's centre is tested against the dumper's bounds, and the step completes only when the
 * bucket also reports it can drop soil.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace NoVRSafetySim6
{
    public class CarrySoilOnTruck : NextStepCondition
    {
        GameObject yumbo;
        GameObject bucket;
        GameObject truck;
        GameObject dumperColliderGO;
        GameObject worker;

        Excavator exScript;

        /// <summary>
        /// Refreshed every frame from the bucket collider's world-space bounds.
        /// </summary>
        Vector3 bucketCenter;

        Collider bucketCollider;
        Collider dumperCollider;

        BucketShaveSoil bucketScript;
        TruckControl truckControl;

        bool isComplete;

        /// <summary>
        /// Fetched in OnStart but not read afterwards in this class.
        /// </summary>
        WorkerController workerScript;

        cakeslice.InteractiveOutlineEffect outlineScript;

        string guide;

        public CarrySoilOnTruck(GameObject _yumbo, GameObject _bucket, GameObject _truck, GameObject _dumperColliderGO, GameObject _worker, string _guide)
        {
            yumbo = _yumbo;
            bucket = _bucket;
            truck = _truck;
            dumperColliderGO = _dumperColliderGO;
            worker = _worker;
            guide = _guide;
        }

        public override void OnStart()
        {
            exScript = yumbo.GetComponent<Excavator>();
            exScript.canWorking = true;
            bucketCollider = bucket.GetComponent<Collider>();
            bucketScript = bucket.GetComponent<BucketShaveSoil>();

            truckControl = truck.GetComponent<TruckControl>();
            // Only a BoxCollider on that object is found; any other collider type would leave this
            // null.
            dumperCollider = dumperColliderGO.GetComponent<BoxCollider>();

            workerScript = worker.GetComponent<WorkerController>();
            outlineScript = worker.GetComponent<cakeslice.InteractiveOutlineEffect>();
            outlineScript.ActiveOutline(false);

            TextManager.SetText(DynamicTextName.Guide, guide);
            TextManager.SetText(DynamicTextName.InfoState, guide);
        }

        public override bool CheckSuccess()
        {
            CheckFallSoil();


            return isComplete;
        }

        public override void OnComplete()
        {
        }


        void CheckFallSoil()
        {
            // Collider.bounds is a world axis-aligned box. For a dumper rotated 45 degrees, the
            // accepted region is wider than the box itself.
            bucketCenter = bucketCollider.bounds.center;

            if (dumperCollider.bounds.Contains(bucketCenter) && bucketScript.isCanFallSoil)
            {
                // The truck's soil effect is switched on here and never turned off in this
                // step. isComplete then ends the step.
                truckControl.ActiveTruckSoilEffect(true);

                isComplete = true;
            }
        }
    }
}
