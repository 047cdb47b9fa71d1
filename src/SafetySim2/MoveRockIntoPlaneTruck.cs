/*
 * A step that succeeds once the rock's RockControl reports it has stayed in a trigger tagged
 * "PlaneSurface". OnStart clears that flag and sends the worker to the given target. Once
 * WaitForSeconds(2f) reports true, the rock's Obi rigidbody stops being kinematic for particles.
 * OnComplete hides the rope.
 */
using UnityEngine;
using Obi;

namespace SafetySim2
{
    public class MoveRockIntoPlaneTruck : NextStepCondition
    {
        private GameObject rock;
        private GameObject rope;
        private RockControl rockScript;
        private GameObject worker;
        private Transform workerTarget;
        private WorkerController workerScript;
        private ObiRigidbody rockPhysic;

        public MoveRockIntoPlaneTruck(GameObject _rock, GameObject _rope, GameObject _worker, Transform _workerTarget)
        {
            rope = _rope;
            rock = _rock;
            worker = _worker;
            workerTarget = _workerTarget;
        }

        public override void OnStart()
        {
            workerScript = worker.GetComponent<WorkerController>();
            rockScript = rock.GetComponent<RockControl>();
            rockPhysic = rock.GetComponent<ObiRigidbody>();
            // The flag is cleared here, so an earlier contact cannot complete the step at once.
            rockScript.wasIntoPlaneTruck = false;
            TextManager.SetText(DynamicTextName.Guide, "safetysim.stage2.guide.MoveRockIntoPlaneTruck");
            TextManager.SetText(DynamicTextName.InfoState, "safetysim.stage2.infodetail.MoveRockIntoPlaneTruck");
            workerScript.Move(workerTarget.position);
        }

        public override bool CheckSuccess()
        {
            if (WaitForSeconds(2f))
            {
                rockPhysic.kinematicForParticles = false;
            }

            if (rockScript.wasIntoPlaneTruck)
            {
                return true;
            }

            return false;
        }

        public override void OnComplete()
        {
            rope.SetActive(false);
        }
    }
}
