/*
 * Drives a two-phase driving lesson: the excavator moves forward only while both forward pedals
 * are held, until it passes z = -175, and then backward only while both back pedals are held. In
 * the back phase the worker walks to a target and sits to work. When the excavator hits the
 * worker, the stage stops its controls, plays the worker's clip, shows an alert and, five seconds
 * later, the solution board. Held pedals also add a small shake unless the large board is open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SafetySim4
{
    public class SafetyScene4Control : MonoBehaviour
    {
        // object need
        public GameObject yumbo;
        public GameObject worker;

        //transfrom target
        public Transform workerTarget;

        // script need
        private Excavator exScript;
        private WorkerController workerScript;
        private YumboColliderScript YCScript;

        //sounds of worker
        private AudioSource workerSource;

        /// <summary>
        /// Set once the excavator passes z = -175 and never cleared.
        /// </summary>
        private bool wasGoStraight; // state permit go back
        private bool wasFinish; // state when finish all steps
        private bool isMoveToTarget;

        // speed to shake the Yumbo
        private float speed = 1f;

        private void Awake()
        {
            // check if have SettingController Script
            ConfigControllerSetting[] configControllers = FindObjectsOfType<ConfigControllerSetting>();

            if (configControllers.Length == 0)
            {
                Singleton<SettingConfig>.Instance.Init();
                Singleton<ConfigControllerSetting>.Instance.Init();
            }

            InControl.SingletonMonoBehavior<InControl.InControlManager>.Instance.Init();

            exScript = yumbo.GetComponent<Excavator>();
            workerScript = worker.GetComponent<WorkerController>();
            YCScript = yumbo.GetComponent<YumboColliderScript>();
            workerSource = worker.GetComponent<AudioSource>();

        }

        // Use this for initialization
        void Start()
        {
            TextManager.SetText(DynamicTextName.Guide, "safetysim.stage4.GoStraight");
            TextManager.SetText(DynamicTextName.InfoState, "safetysim.stage4.GoStraight");
        }

        // Update is called once per frame
        void Update()
        {
            // check complete go straight
            if (CheckCompleteGoStraight())
            {
                wasGoStraight = true;
            }
            else
            {
                // Before the threshold is reached, releasing either forward pedal stops the
                // excavator.
                if (exScript.isPressForLeft && exScript.isPressForRight)
                {
                    FakeShaking();
                    exScript.CanGoing = true;
                }
                else
                {
                    exScript.CanGoing = false;
                }
            }

            // This block runs after the one above, so its CanGoing value wins in the same frame,
            // even if the excavator has backed up behind the threshold.
            if (wasGoStraight && !wasFinish)
            {
                // fake shaking and set effect when can control yumbo
                if (exScript.isPressBackLeft && exScript.isPressBackRight)
                {
                    FakeShaking();
                    exScript.CanGoing = true;
                }
                else
                {
                    exScript.CanGoing = false;
                }

                // check complete of tutorial
                if (CheckCompleteGoBack())
                {
                    //show alert dialog
                    exScript.canWorking = false;
                    workerSource.PlayOneShot(workerSource.clip);
                    TextManager.SetText(DynamicTextName.Alert, "safetysim.stage6.alert_collision_worker");
                    GUIManager.ShowGUI(GUIName.AlertDialog);

                    StartCoroutine(ShowSolution());
                    // wasFinish ends the back phase, so the alert, the sound and the solution
                    // coroutine run only once.
                    wasFinish = true;
                }
            }
        }

        // this function use to Fake the shaking of yumbo when control tank
        private void FakeShaking()
        {
            // check if glass board active cancle fake shake
            if (LargeBoardControl.Instance.IsActive())
            {
                return;
            }

            // Turns a fraction (deltaTime times speed) toward 15 degrees about x and y, then from
            // there the same fraction toward -15. At 60 fps the fraction is about 0.017, so each
            // turn is well under a degree and the two roughly undo each other, leaving a jitter.
            Quaternion prevRotation = yumbo.transform.rotation;
            Quaternion desRotation = prevRotation * Quaternion.Euler(15f, 15f, 0f);
            yumbo.transform.rotation = Quaternion.Slerp(prevRotation, desRotation, Time.deltaTime * speed);

            prevRotation = yumbo.transform.rotation;
            desRotation = prevRotation * Quaternion.Euler(-15f, -15f, 0f);
            yumbo.transform.rotation = Quaternion.Slerp(prevRotation, desRotation, Time.deltaTime * speed);
        }
        
        private bool CheckCompleteGoStraight()
        {
            // Example: at z = -180 this returns false, and at z = -170 it returns true.
            if (yumbo.transform.position.z > -175)
            {
                return true;
            }
            return false;
        }

        private bool CheckCompleteGoBack()
        {
            // Called on every frame of the back phase, so the guide texts are set each frame,
            // while isMoveToTarget makes the worker's move order go out only once.
            TextManager.SetText(DynamicTextName.Guide, "safetysim.stage4.GoBack");
            TextManager.SetText(DynamicTextName.InfoState, "safetysim.stage4.GoBack");

            // check if both pedal is pressed
            if (exScript.isPressBackLeft && exScript.isPressBackRight)
            {
                exScript.CanGoing = true;
            }
            else
            {
                exScript.CanGoing = false;
            }

            // control worker AI
            if (!isMoveToTarget)
            {
                workerScript.Move(workerTarget.position); // move worker to target
                isMoveToTarget = true;
            }
            // Checked every frame, so SittingAndWorking is called again on each frame while the
            // worker is stopped.
            if (workerScript.IsStopMove()) // if worker stopped, sit and work
            {
                workerScript.SittingAndWorking();
            }

            // check if yumbo crash to worker
            if (YCScript.isColliderInstructor)
            {
                workerScript.Falling();
                // Lowers the worker by 0.9 units as it falls.
                worker.transform.position = new Vector3(worker.transform.position.x, worker.transform.position.y - 0.9f, worker.transform.position.z);
                return true;
            }
            return false;
        }

        IEnumerator ShowSolution()
        {
            yield return new WaitForSeconds(5f);
            TextManager.SetText(DynamicTextName.SolutionContent, "safetysim.stage4.solution");
            GUIManager.ShowGUI(GUIName.SolutionBoard);
        }
    }

}
