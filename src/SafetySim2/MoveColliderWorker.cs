/*
 * A step of the stage 2 sequence, run through NextStepCondition's OnStart, CheckSuccess and
 * OnComplete. It walks the worker to a fixed point, releases the rock's Obi physics after two
 * seconds, and slides an arrow toward the rock. Once the worker has arrived, he follows the shovel
 * while it is less than 5 units above him and the excavator's w or s flag is set. The first hit
 * reported by WorkerCollider makes him fall and stops excavator work, and the step succeeds 5
 * seconds later.
 */
using UnityEngine;
using Obi;

namespace SafetySim2
{
    public class MoveColliderWorker : NextStepCondition
    {
        private GameObject yumbo;
        private GameObject shovel;
        private WorkerCollider workerColliderScript;
        private GameObject arrow;
        private GameObject worker;
        private GameObject rock;
        private GameObject rope;
        private CheckCollisionShovel collScript;
        private Vector3 startArrowLocalPos;
        private WorkerController workerScript;
        private ObiRigidbody rockPhysic;
        private Excavator exScript;
        private float localTime;
        private bool isComplete;
        private bool wasFalling;
        private bool wasColliderShovel;
        private bool wasMoveToTarget;


        public MoveColliderWorker(GameObject _yumbo, GameObject _shovel, GameObject _arrow, GameObject _worker, GameObject _rock, GameObject _rope)
        {
            yumbo = _yumbo;
            shovel = _shovel;
            arrow = _arrow;
            worker = _worker;
            rock = _rock;
            rope = _rope;
        }

        public override void OnStart()
        {
            workerScript = worker.GetComponent<WorkerController>();
            workerColliderScript = worker.GetComponent<WorkerCollider>();
            rockPhysic = rock.GetComponent<ObiRigidbody>();
            // Retagging the rock "Shovel" makes triggers that look for that tag, such as
            // CheckCollisionShovel, react to the rock.
            rock.tag = "Shovel";
            exScript = yumbo.GetComponent<Excavator>();
            exScript.CanGoing = false;
            TextManager.SetText(DynamicTextName.Guide, "safetysim.stage2.TurnLeftAndMoveRock");
            TextManager.SetText(DynamicTextName.InfoState, "safetysim.stage2.TurnLeftAndMoveRock");
            startArrowLocalPos = arrow.transform.localPosition;
            workerScript.Move(new Vector3(180.49f, 10.29f, -174.53f));
            workerScript.ChangeWorkerSpeed(30f);
        }

        public override bool CheckSuccess()
        {
            LookAtGoalPoint();
            // wasMoveToTarget latches, so the worker only needs to report isStop once.
            if (workerScript.isStop)
            {
                wasMoveToTarget = true;
            }

            if (WaitForSeconds(2f))
            {
                rockPhysic.kinematicForParticles = false;
            }

            // A hit only counts once the worker has reached his spot, and only the first one.
            if (workerColliderScript.isColliderShovel && wasMoveToTarget && !wasColliderShovel)
            {
                WorkerFall();
            }

            if (!wasColliderShovel && wasMoveToTarget)
            {

                // Example: with the worker at y 10.29 and the shovel at y 14.5, the gap is 4.21,
                // which is under 5, so he walks toward the shovel. A shovel below him gives a
                // negative gap, which also counts.
                if (IsShovelShortHeight() && (exScript.w || exScript.s))
                {
                    workerScript.Move(shovel.transform.position);
                    workerScript.ChangeWorkerSpeed(30f);
                }
                else
                {
                    // Otherwise he is stopped only when the excavator is not working at all. If it
                    // is still working, his current move is left as it is.
                    if (!exScript.IsYumboWorking())
                    {
                        workerScript.Stop();
                    }
                }
            }
            else if (wasColliderShovel)
            {
                exScript.canWorking = false;
                localTime += Time.deltaTime;
                // localTime only advances after the fall, so completion comes 5 s after the hit.
                if (localTime > 5f)
                {
                    isComplete = true;
                }
            }
            return isComplete;
        }

        private void WorkerFall()
        {
            TextManager.SetText(DynamicTextName.Alert, "safetysim.stage6.alert_collision_worker");
            GUIManager.ShowGUI(GUIName.AlertDialog);
            workerScript.Falling();
            var curPosWorker = worker.transform.position;
            curPosWorker.y = 9.104f;
            worker.transform.position = curPosWorker;
            wasColliderShovel = true;
        }
        public override void OnComplete()
        {
            GUIManager.HideGUI(GUIName.AlertDialog);
            workerScript.SetActiveAgent(true);
            worker.SetActive(false);
            rock.SetActive(false);
            rope.SetActive(false);
        }

        private bool IsShovelShortHeight()
        {
            if (shovel.transform.position.y - worker.transform.position.y < 5f)
            {
                return true;
            }
            return false;
        }

        private void LookAtGoalPoint()
        {
            Vector3 goalDirection = rock.transform.position - arrow.transform.position;
            Quaternion rotation = Quaternion.LookRotation(goalDirection);
            rotation *= Quaternion.Euler(90, 0, 180);
            arrow.transform.rotation = rotation;
            // The arrow slides toward the rock at 3 units per second. Within 1.5 units it jumps
            // back to its starting local position, so the slide repeats.
            arrow.transform.position = Vector3.MoveTowards(arrow.transform.position, rock.transform.position, 3f * Time.deltaTime);

            if (Vector3.Distance(arrow.transform.position, rock.transform.position) < 1.5f)
            {
                arrow.transform.localPosition = startArrowLocalPos;
            }

            // The distance is measured again after the jump back. So the arrow is hidden only when
            // its starting position is itself within 1.5 units of the rock.
            if (Vector3.Distance(arrow.transform.position, rock.transform.position) < 1.5f)
            {
                arrow.SetActive(false);
            }
            else
            {
                arrow.SetActive(true);
            }
        }
    }
}
