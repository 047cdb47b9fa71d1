/*
 * A reversing step. While both back controls are held, the excavator may move and gets the same
 * slight shake as the other driving steps. The step completes once its world z falls below -195.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NoVRSafetySim4
{
    public class GoBackToComplete : NextStepCondition
    {
        GameObject yumbo;
        Excavator exScript;
        float speed = 1f;

        public GoBackToComplete(GameObject _yumbo)
        {
            yumbo = _yumbo;
        }

        public override void OnStart()
        {
            TextManager.SetText(DynamicTextName.Guide, "safetysim.stage4.GoBack");
            TextManager.SetText(DynamicTextName.InfoState, "safetysim.stage4.GoBack");

            exScript = yumbo.GetComponent<Excavator>();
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

            return CheckCompleteGoBack();
        }



        bool CheckCompleteGoBack()
        {

            // The test is strict: at z = -195 exactly it still returns false.
            if (yumbo.transform.position.z < -195f)
                return true;

            return false;
        }

        /// <summary>
        /// Two Slerps toward opposite 15 degree offsets, each by deltaTime times speed. This gives
        /// a small wobble rather than a steady turn. It is skipped while the large board is active.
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
        }
    }
}
