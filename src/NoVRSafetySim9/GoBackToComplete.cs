/*
 * Reverse-travel step with an instructor stop: the excavator moves only while both back controls
 * are pressed, and FakeShaking is skipped while the large board is active. Once the excavator's z
 * passes -185, the instructor waves and stops, excavator work is disabled and the guide asks the
 * player to wait. After more than 5 seconds of such calls, CheckCompleteGoBack restores work and
 * the instructor, and the step ends once z exceeds -180.
 */
using UnityEngine;

namespace NoVRSafetySim9
{
    public class GoBackToComplete : NextStepCondition
    {
        private GameObject yumbo;
        private GameObject Instructor;
        private InstructorManager instructorScript;
        private WorkerController workerScript;
        private Excavator exScript;
        private float localTime;
        private float speed = 1;
        public GoBackToComplete(GameObject _yumbo, GameObject _Instructor)
        {
            yumbo = _yumbo; Instructor = _Instructor;
        }
        public override void OnStart()
        {
            TextManager.SetText(DynamicTextName.Guide, "safetysim.stage4.GoBack");
            TextManager.SetText(DynamicTextName.InfoState, "safetysim.stage4.GoBack");

            exScript = yumbo.GetComponent<Excavator>();
            instructorScript = Instructor.GetComponent<InstructorManager>();
        }
        public override bool CheckSuccess()
        {
            if (exScript.isPressBackLeft && exScript.isPressBackRight)
            {
                FakeShaking();
                exScript.CanGoing = true;
            }
            else
            {
                exScript.CanGoing = false;
            }

            // After the 5 seconds both methods run on each call, so the wait settings are applied
            // and then undone within the same call.
            if (CheckInstructorAlert())
            {
                // localTime counts only calls made while z is above -185 and is not reset.
                // Example: at 60 frames per second it passes 5 about 301 such calls after the
                // first one.
                localTime += Time.deltaTime;
                if (localTime > 5)
                {
                    return CheckCompleteGoBack();
                }
            }
            return false;
        }

        private bool CheckInstructorAlert()
        {
            // Example: z = -184 passes this check and z = -190 does not.
            if (yumbo.transform.position.z > -185)
            {
                TextManager.SetText(DynamicTextName.Guide, "novr.stage9.guide.StopWaitWorker");
                instructorScript.ActiveAnimation("IsWaveHand");
                instructorScript.canMove = false;
                exScript.canWorking = false;
                return true;
            }
            return false;
        }
        private bool CheckCompleteGoBack()
        {
            TextManager.SetText(DynamicTextName.Guide, "safetysim.stage4.GoBack");
            exScript.canWorking = true;
            instructorScript.ActiveIdleAnimation();
            instructorScript.canMove = true;
            // Between -185 and -180 the step keeps returning false; for example, z = -182
            // continues and z = -179 ends the step.
            if (yumbo.transform.position.z > -180)
            {
                return true;
            }
            return false;
        }
        private void FakeShaking()
        {
            // Returning early only stops the tilt; CheckSuccess still sets CanGoing from the back
            // controls.
            if (LargeBoardControl.Instance.IsActive())
            {
                return;
            }
            Quaternion from = yumbo.transform.rotation;
            Quaternion to = from * Quaternion.Euler(15, 15, 0);
            yumbo.transform.rotation = Quaternion.Slerp(from, to, Time.deltaTime * speed);

            from = yumbo.transform.rotation;
            to = from * Quaternion.Euler(-15, -15, 0);
            yumbo.transform.rotation = Quaternion.Slerp(from, to, Time.deltaTime * speed);
        }
        public override void OnComplete() { }
    }
}
