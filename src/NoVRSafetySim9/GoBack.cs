/*
 * Reverse-travel step: the excavator may move only while both back controls are pressed and the
 * worker has not fallen, and FakeShaking tilts the body on each such call. Once the worker falls,
 * the alert is shown on every call. After more than 3 seconds the solution board is opened once,
 * and the step ends when the player closes it.
 */
using UnityEngine;

namespace NoVRSafetySim9
{
    public class GoBack : NextStepCondition
    {
        public GameObject worker;
        public GameObject yumbo;
        private WorkerController workerScript;
        private Excavator exScript;
        private bool isShowSolution;
        private float time;
        /// <summary>
        /// Slerp fraction per second in FakeShaking; at 60 frames per second each call uses about
        /// 1/60 of it.
        /// </summary>
        private float speed = 1;
        public GoBack(GameObject _yumbo, GameObject _worker)
        {
            yumbo = _yumbo;
            worker = _worker;
        }
        public override void OnStart()
        {
            exScript = yumbo.GetComponent<Excavator>();
            exScript.CanGoing = false;
            workerScript = worker.GetComponent<WorkerController>();
            TextManager.SetText(DynamicTextName.Guide, "safetysim.stage9.GoBack");
            TextManager.SetText(DynamicTextName.InfoState, "safetysim.stage9.GoBack");
        }
        public override bool CheckSuccess()
        {
            // Once the worker has fallen, travel stays locked whatever the input.
            if (exScript.isPressBackLeft && exScript.isPressBackRight && !workerScript.isFall)
            {
                FakeShaking();
                exScript.CanGoing = true;
            }
            else
            {
                exScript.CanGoing = false;
            }

            if (workerScript.isFall)
            {
                TextManager.SetText(DynamicTextName.Alert, "safetysim.stage6.alert_collision_worker");
                // ShowGUI is called on every check after the fall, not just once.
                GUIManager.ShowGUI(GUIName.AlertDialog);
                time += Time.deltaTime;
                // isShowSolution keeps the board from being reopened after the player closes it.
                if (time > 3 && !isShowSolution)
                {
                    TextManager.SetText(DynamicTextName.SolutionContent, "safetysim.stage9.solution");
                    GUIManager.ShowGUI(GUIName.SolutionBoard);
                    isShowSolution = true;
                }
            }
            if (isShowSolution && !GUIManager.IsGUIActive(GUIName.SolutionBoard))
            {
                return true;
            }
            return false;
        }
        private void FakeShaking()
        {
            // Two half-steps: slerp from the current rotation toward a +15 degree X and Y offset
            // by deltaTime*speed, then from that result toward a -15 degree offset by the same
            // fraction.
            Quaternion from = yumbo.transform.rotation;
            Quaternion to = from * Quaternion.Euler(15, 15, 0);
            yumbo.transform.rotation = Quaternion.Slerp(from, to, Time.deltaTime * speed);

            from = yumbo.transform.rotation;
            to = from * Quaternion.Euler(-15, -15, 0);
            yumbo.transform.rotation = Quaternion.Slerp(from, to, Time.deltaTime * speed);
        }
        public override void OnComplete()
        {
            // Only the alert is hidden here; the player has already closed the solution board to
            // end the step.
            GUIManager.HideGUI(GUIName.AlertDialog);
        }
    }
}
