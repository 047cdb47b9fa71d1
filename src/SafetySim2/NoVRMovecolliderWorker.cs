/*
 * Has the user swing the excavator to move a rock while a worker walks into the area, and ends the
 * step a few seconds after the shovel hits the worker. OnStart tags the rock, stops the excavator
 * from driving, sets the texts and sends the worker to a fixed point at speed 30. Each
 * CheckSuccess call animates the arrow toward the rock, releases the rock after the wait, makes
 * the worker follow or stop, and runs WorkerFall on the first valid contact. OnComplete hides the
 * alert, the rock and the rope.
 */
using UnityEngine;
using UnityEngine.UI;
using Obi;
/// <summary>
/// A state where worker will fall down after collision with armbucket
/// </summary>
namespace SafetySim2
{
    public class NoVRMovecolliderWorker : NextStepCondition
    {
        private GameObject yumbo;
        private GameObject shovel;
        private GameObject arrow;
        private GameObject worker;
        private GameObject rock;
        private GameObject rope;
        private WorkerController workerScript;
        private Vector3 startArrowLocalPos;
        private WorkerCollider workerColliderScript;
        private CheckCollisionShovel collScript;
        private ObiRigidbody rockPhysic;
        private Image FadeImage;
        private Excavator exScript;
        private float localTime;
        private bool isComplete;
        private bool wasFalling;
        private bool wasColliderShovel;
        private bool wasMoveToTarget; //Prevent DontMove
        public NoVRMovecolliderWorker(GameObject _yumbo, GameObject _shovel, GameObject _arrow, GameObject _worker, GameObject _rock, GameObject _rope, Image _FadeImage)
        {
            yumbo = _yumbo;
            shovel = _shovel;
            arrow = _arrow;
            worker = _worker;
            rock = _rock;
            rope = _rope;
            FadeImage = _FadeImage;
        }
        public override void OnStart()
        {
            workerScript = worker.GetComponent<WorkerController>();
            workerColliderScript = worker.GetComponent<WorkerCollider>();
            rockPhysic = rock.GetComponent<ObiRigidbody>();
            rock.tag = "Shovel";
            exScript = yumbo.GetComponent<Excavator>();
            exScript.CanGoing = false;
            TextManager.SetText(DynamicTextName.Guide, "safetysim.stage2.TurnLeftAndMoveRock");
            TextManager.SetText(DynamicTextName.InfoState, "safetysim.stage2.TurnLeftAndMoveRock");
            startArrowLocalPos = arrow.transform.localPosition;
            workerScript.Move(new Vector3(180.49f, 10.29f, -174.53f));
            workerScript.ChangeWorkerSpeed(30);
        }
        public override bool CheckSuccess()
        {
            LookAtGoalPoint();
            // wasMoveToTarget latches true the first time workerScript.isStop is seen, and this
            // class never clears it.
            if (workerScript.isStop)
            {
                wasMoveToTarget = true;
            }
            if (WaitForSeconds(2))
            {
                // kinematicForParticles is set false on every call once WaitForSeconds(2) returns
                // true, not just once.
                rockPhysic.kinematicForParticles = false;
            }
            // A shovel contact counts only after the first walk has finished, and only the first
            // one.
            if (workerColliderScript.isColliderShovel && wasMoveToTarget && !wasColliderShovel)
            {
                WorkerFall();
            }
            if (!wasColliderShovel && wasMoveToTarget)
            {
                // When the shovel is less than 5 units above the worker and exScript.w or
                // exScript.s is true, the worker is sent toward the shovel's current position on
                // each call. Otherwise the worker stops if the excavator reports it is not
                // working, and keeps its last order if it is working.
                if (IsShovelShortHeight() && (exScript.w || exScript.s)) //Check height shovel if tall then dontrun
                {
                    workerScript.Move(shovel.transform.position);
                    workerScript.ChangeWorkerSpeed(30);
                }
                else if (!exScript.IsYumboWorking())
                {
                    workerScript.Stop();
                }
            }
            else if (wasColliderShovel)
            {
                // After the hit, localTime builds up from Time.deltaTime. The step completes only
                // when more than 5 seconds have passed and WasFadedIn returns true, and isComplete
                // then stays true.
                localTime += Time.deltaTime;
                if (localTime > 5 && WasFadedIn(FadeImage, 1f))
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
            {
                Vector3 workerPos = worker.transform.position;
                workerPos.y = 9.104f;
                worker.transform.position = workerPos;
            }
            // Setting wasColliderShovel stops further WorkerFall calls and the follow-or-stop
            // branch, so CheckSuccess moves to the timer branch.
            wasColliderShovel = true;
        }
        public override void OnComplete()
        {
            GUIManager.HideGUI(GUIName.AlertDialog);
            workerScript.SetActiveAgent(true);
            rock.SetActive(false);
            rope.SetActive(false);
        }
        private bool IsShovelShortHeight()
        {
            // For example, a shovel y of 12 and a worker y of 9.104 give 2.896, which is below 5,
            // so the result is true.
            if ((shovel.transform.position.y - worker.transform.position.y) < 5)
                return true;
            else
                return false;
        }
        private void LookAtGoalPoint()
        {
            Vector3 targetDir = rock.transform.position - arrow.transform.position;
            Quaternion toRotation = Quaternion.LookRotation(targetDir);
            toRotation *= Quaternion.Euler(90, 0, 180);
            arrow.transform.rotation = toRotation;
            // The arrow moves 3 units per second toward the rock. Within 1.5 units it jumps back
            // to startArrowLocalPos, so the second distance check measures from that start point,
            // and the arrow hides only when the start point itself is within 1.5 units of the
            // rock.
            arrow.transform.position = Vector3.MoveTowards(arrow.transform.position, rock.transform.position, 3f * Time.deltaTime);
            if (Vector3.Distance(arrow.transform.position, rock.transform.position) < 1.5f)
                arrow.transform.localPosition = startArrowLocalPos;
            if (Vector3.Distance(arrow.transform.position, rock.transform.position) < 1.5f)
                arrow.SetActive(false);
            else
                arrow.SetActive(true);
        }
    }
}
