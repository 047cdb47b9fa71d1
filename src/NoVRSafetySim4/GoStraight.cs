/*
 * A forward-driving step. The excavator may move only while both forward controls are held, and it
 * shakes slightly as it goes. The step completes once its world z rises above -175.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NoVRSafetySim4
{
    public class GoStraight : NextStepCondition
    {
        GameObject yumbo;

        Excavator exScript;

        float speed = 1f;


        public GoStraight(GameObject _yumbo)
        {
            yumbo = _yumbo;
        }


        public override void OnStart()
        {
            TextManager.SetText(DynamicTextName.Guide, "safetysim.stage4.GoStraight");
            TextManager.SetText(DynamicTextName.InfoState, "safetysim.stage4.GoStraight");

            exScript = yumbo.GetComponent<Excavator>();
        }

        public override bool CheckSuccess()
        {
            // If either control is released, CanGoing turns false, so the machine stops.
            if (exScript.isPressForLeft && exScript.isPressForRight)
            {
                FakeShaking();
                exScript.CanGoing = true;
            }
            else
                exScript.CanGoing = false;


            return CheckCompleteGoStraight();
        }


        /// <summary>
        /// Slerps toward a 15/15 degree offset, then back toward the reverse offset from the
        /// updated rotation. With speed 1 and a 0.02 s frame each pass is 2% of the way. It is
        /// skipped while the large board is active.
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



        bool CheckCompleteGoStraight()
        {

            // The test is strict: at z = -175 exactly it still returns false.
            if (yumbo.transform.position.z > -175f)
                return true;

            return false;
        }

        public override void OnComplete()
        {
        }
    }
}
