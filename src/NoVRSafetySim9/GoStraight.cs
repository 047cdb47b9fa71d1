/*
 * Forward-travel step: OnStart enables excavator work and sets the guide text. Each CheckSuccess
 * call reactivates the worker if it is inactive. It lets the excavator travel, running
 * FakeShaking, only while both forward controls are pressed. The step ends once the excavator's z
 * drops below -192.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NoVRSafetySim9
{
    public class GoStraight : NextStepCondition
    {
        private GameObject yumbo;
        private GameObject worker;
        private Excavator exScript;
        private WorkerController workerScript;
        private float speed = 1;
        public GoStraight(GameObject _yumbo, GameObject _worker)
        {
            yumbo = _yumbo;
            worker = _worker;
        }
        public override void OnStart()
        {
            exScript = yumbo.GetComponent<Excavator>();
            workerScript = worker.GetComponent<WorkerController>();
            exScript.canWorking = true;
            TextManager.SetText(DynamicTextName.Guide, "safetysim.stage4.GoStraight");
            TextManager.SetText(DynamicTextName.InfoState, "safetysim.stage4.GoStraight");
        }
        public override bool CheckSuccess()
        {
            // Runs on every call, so the worker is reactivated on the next check if anything
            // deactivates it.
            if (!worker.activeInHierarchy)
            {
                worker.SetActive(true);
            }

            if (exScript.isPressForLeft && exScript.isPressForRight)
            {
                FakeShaking();
                exScript.CanGoing = true;
            }
            else
            {
                exScript.CanGoing = false;
            }
            
            // The completion check runs after input handling, so the travel flag is set even on
            // the final call.
            return CheckCompleteGoStraight();
        }
        private void FakeShaking()
        {
            // Slerps toward a +15 degree X and Y offset by deltaTime*speed, then from the result
            // toward a -15 degree offset by the same fraction.
            Quaternion from = yumbo.transform.rotation;
            Quaternion to = from * Quaternion.Euler(15, 15, 0);
            yumbo.transform.rotation = Quaternion.Slerp(from, to, Time.deltaTime * speed);

            from = yumbo.transform.rotation;
            to = from * Quaternion.Euler(-15, -15, 0);
            yumbo.transform.rotation = Quaternion.Slerp(from, to, Time.deltaTime * speed);
        }
        private bool CheckCompleteGoStraight()
        {
            // Example: z = -193 ends the step, while z = -192 exactly does not.
            if (yumbo.transform.position.z < -192)
            {
                return true;
            }
            return false;
        }
        public override void OnComplete() { }
    }
}
