/*
 * A step in which the excavator must bring its shovel to the rock. OnStart freezes the rock's Obi
 * particles, moves a check area over the rock and shows an arrow sliding toward it. When that
 * area's CheckCollisionShovel sees an object tagged "Shovel", the step hides the arrow and the
 * area, stops excavator work, and walks the worker to the rock's child tagged "Target". Once he
 * stops, he faces the rock and starts Work once. The step succeeds when IsFinishWork is true.
 * OnComplete re-enables excavator work and shows the rope.
 */
using UnityEngine;

namespace SafetySim2
{
    public class PickRockUp : NextStepCondition
    {
        private const float MIN_DISTANCE_ARROW_ROCK = 1.5f;
        private GameObject yumbo;
        private GameObject rope;
        private GameObject arrow;
        private GameObject rock;
        private GameObject worker;
        private GameObject checkCollArea;
        private Transform rockTarget;
        private CheckCollisionShovel collScript;
        private WorkerController workerScript;
        private Excavator exScript;
        private bool wasPickUp;
        private bool wasWork;
        private Vector3 startArrowLocalPos;

        public PickRockUp(GameObject _yumbo, GameObject _rope, GameObject _arrow, GameObject _rock, GameObject _worker, GameObject _checkCollArea)
        {
            yumbo = _yumbo;
            rope = _rope;
            arrow = _arrow;
            rock = _rock;
            worker = _worker;
            checkCollArea = _checkCollArea;
        }

        public override void OnStart()
        {
            exScript = yumbo.GetComponent<Excavator>();
            workerScript = worker.GetComponent<WorkerController>();
            collScript = checkCollArea.GetComponent<CheckCollisionShovel>();
            // Clears a flag left from an earlier use, so an old pickup does not count.
            collScript.wasPickUp = false;
            var rockPhysic = rock.GetComponent<Obi.ObiRigidbody>();
            rockPhysic.kinematicForParticles = true;
            rockTarget = GetRockTarget();
            checkCollArea.SetActive(true);
            // The area keeps its own height and takes only the rock's x and z. For example, a rock
            // at (5, 2, 8) and an area at y 4 give (5, 4, 8).
            checkCollArea.transform.position = new Vector3(rock.transform.position.x, checkCollArea.transform.position.y, rock.transform.position.z);
            TextManager.SetText(DynamicTextName.Guide, "safetysim.stage2.guide.PickRockUp");
            TextManager.SetText(DynamicTextName.InfoState, "safetysim.stage2.infodetail.PickRockUp");
            arrow.SetActive(true);
            startArrowLocalPos = arrow.transform.localPosition;
        }

        public override bool CheckSuccess()
        {
            if (!wasPickUp) LookAtGoalPoint();
            // wasPickUp latches the first report, so the hand-off to the worker runs only once.
            if (collScript.wasPickUp && !wasPickUp)
            {
                wasPickUp = true;
                arrow.SetActive(false);
                exScript.canWorking = false;
                checkCollArea.SetActive(false);

                workerScript.Move(rockTarget.position);
            }

            if (wasPickUp && workerScript.IsStopMove())
            {
                workerScript.LookAtTarget(rock.transform.position);
                // Work is started a single time. Later frames only keep him facing the rock and
                // check IsFinishWork.
                if (!wasWork)
                {
                    wasWork = true;
                    workerScript.Work();
                }

                if (workerScript.IsFinishWork())
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public override void OnComplete()
        {
            collScript.wasPickUp = false;
            rope.SetActive(true);
            arrow.SetActive(false);
            exScript.canWorking = true;
        }

        private void LookAtGoalPoint()
        {
            Vector3 goalDirection = rock.transform.position - arrow.transform.position;
            Quaternion rotation = Quaternion.LookRotation(goalDirection);
            rotation *= Quaternion.Euler(90, 0, 180);
            arrow.transform.rotation = rotation;
            arrow.transform.position = Vector3.MoveTowards(arrow.transform.position, rock.transform.position, 3f * Time.deltaTime);

            // The arrow slides toward the rock at 3 units per second and jumps back to its start
            // within 1.5 units. The second check uses the position after that jump.
            if (Vector3.Distance(arrow.transform.position, rock.transform.position) < MIN_DISTANCE_ARROW_ROCK)
            {
                arrow.transform.localPosition = startArrowLocalPos;
            }
            if (Vector3.Distance(arrow.transform.position, rock.transform.position) < MIN_DISTANCE_ARROW_ROCK)
            {
                arrow.SetActive(false);
            }
            else
            {
                arrow.SetActive(true);
            }
        }

        private Transform GetRockTarget() {
            Transform[] children = rock.GetComponentsInChildren<Transform>();
            // GetComponentsInChildren includes the rock itself. The first Transform tagged
            // "Target" in that order is used, and null is returned when none has the tag.
            foreach (Transform child in children) {
                if (child.tag == "Target")
                {
                    return child;
                }
            }
            return null;
        }
    }
}
