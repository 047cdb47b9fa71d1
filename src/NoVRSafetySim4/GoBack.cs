/*
 * A step in which the worker walks to a target and then sits working while the player reverses the
 * excavator. Holding both back controls lets the machine move and shakes it slightly; releasing
 * either control stops it. When YumboColliderScript reports isColliderInstructor, the first such
 * frame turns off the excavator's work mode and sets the worker falling. That frame also drops the
 * worker 0.9 units and shows a collision alert. After 5 more seconds the step returns whatever
 * WasFadedIn reports. OnComplete turns work mode back on and hides the alert.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NoVRSafetySim4
{
    public class GoBack : NextStepCondition
    {
        GameObject yumbo;
        GameObject worker;
        Transform workerTarget;
        Image FadeImage;

        Excavator exScript;
        WorkerController workerScript;
        YumboColliderScript YCScript;

        /// <summary>
        /// Guards the collision reaction so it runs once. It is not the return value; that comes
        /// from WasFadedIn.
        /// </summary>
        bool isComplete;
        /// <summary>
        /// Grows only on frames where the collision is reported, so the 5 second wait pauses if the
        /// flag drops.
        /// </summary>
        float localTime;

        /// <summary>
        /// Scales the Slerp fraction in FakeShaking.
        /// </summary>
        float speed = 1f;

        public GoBack(GameObject _yumbo, GameObject _worker, Transform _workerTarget, Image _FadeImage)
        {
            yumbo = _yumbo;
            worker = _worker;
            workerTarget = _workerTarget;
            FadeImage = _FadeImage;
        }


        public override void OnStart()
        {
            TextManager.SetText(DynamicTextName.Guide, "safetysim.stage4.GoBack");
            TextManager.SetText(DynamicTextName.InfoState, "safetysim.stage4.GoBack");

            exScript = yumbo.GetComponent<Excavator>();
            workerScript = worker.GetComponent<WorkerController>();
            // The worker heads for the target here, and CheckCompleteGoBack sits them down once
            // IsStopMove reports true.
            workerScript.Move(workerTarget.position);

            YCScript = yumbo.GetComponent<YumboColliderScript>();
        }

        public override bool CheckSuccess()
        {
            if (exScript.isPressBackLeft && exScript.isPressBackRight)
            {
                FakeShaking();
                exScript.CanGoing = true;
            }
            else
                exScript.CanGoing = false;

            if (CheckCompleteGoBack())
            {
                localTime += Time.deltaTime;

                if (!isComplete)
                {
                    exScript.canWorking = false;

                    workerScript.Falling();
                    // The 0.9 unit drop is applied once, keeping x and z, e.g. y 10.0 becomes 9.1.
                    worker.transform.position = new Vector3(worker.transform.position.x, worker.transform.position.y - 0.9f, worker.transform.position.z);

                    TextManager.SetText(DynamicTextName.Alert, "safetysim.stage6.alert_collision_worker");
                    GUIManager.ShowGUI(GUIName.AlertDialog);

                    isComplete = true;
                }


                if (localTime > 5f)
                {
                    return WasFadedIn(FadeImage, 1f);
                }
            }


            return false;
        }


        /// <summary>
        /// Besides testing for the collision, this refreshes the guide texts every frame and sits
        /// the worker down once their movement has stopped.
        /// </summary>
        bool CheckCompleteGoBack()
        {
            TextManager.SetText(DynamicTextName.Guide, "safetysim.stage4.GoBack");
            TextManager.SetText(DynamicTextName.InfoState, "safetysim.stage4.GoBack");


            if (exScript.isPressBackLeft && exScript.isPressBackRight)
                exScript.CanGoing = true;
            else
                exScript.CanGoing = false;

            if (workerScript.IsStopMove())
                workerScript.SittingAndWorking();

            if (YCScript.isColliderInstructor)
                return true;

            return false;
        }


        /// <summary>
        /// Slerps a small fraction toward a 15/15 degree offset, then back toward the reverse
        /// offset from the new pose. At deltaTime 0.02 and speed 1 each pass covers 2% of the way.
        /// It is skipped while the large board is active.
        /// </summary>
        void FakeShaking()
        {
            if (LargeBoardControl.Instance.IsActive())
                return;


            Quaternion current = yumbo.transform.rotation;
            Quaternion target = current * Quaternion.Euler(15, 15, 0);

            yumbo.transform.rotation = Quaternion.Slerp(current, target, Time.deltaTime * speed);


            current = yumbo.transform.rotation;
            target = current * Quaternion.Euler(-15, -15, 0);

            yumbo.transform.rotation = Quaternion.Slerp(current, target, Time.deltaTime * speed);
        }

        public override void OnComplete()
        {
            exScript.canWorking = true;
            GUIManager.HideGUI(GUIName.AlertDialog);
        }
    }
}
