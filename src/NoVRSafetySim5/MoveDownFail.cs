/*
 * A step in which the player drives forward with rotation disabled. When the drop trigger's
 * CheckGotoGoal latches, the real board is swapped for the fake one. Once exScript.IsYumboFalling
 * reports true, SuccessAction runs each frame. It turns off work mode and shows the falling alert
 * once. It then waits 5 seconds and, when WasFadedIn reports true, hides the alert and puts the
 * machine back at startPoint with zero rotation. OnComplete shows the arrow guide.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NoVRSafetySim5
{
    public class MoveDownFail : NextStepCondition
    {
        GameObject broadDrop;
        GameObject broadFake;
        GameObject localDrop;
        GameObject arrowGuide;
        GameObject yumbo;

        Excavator exScript;
        Image FadeImage;
        CheckGotoGoal checkGotoScript;

        float localTime;
        bool isComplete;

        Vector3 startPoint;

        public MoveDownFail(GameObject _broadDrop, GameObject _broadFake, GameObject _localDrop, Excavator _exScript, Image _FadeImage, GameObject _arrowGuide, Vector3 _startPoint, GameObject _yumbo)
        {
            broadDrop = _broadDrop;
            broadFake = _broadFake;
            exScript = _exScript;
            FadeImage = _FadeImage;
            localDrop = _localDrop;
            arrowGuide = _arrowGuide;
            startPoint = _startPoint;
            yumbo = _yumbo;
        }


        public override void OnStart()
        {
            TextManager.SetText(DynamicTextName.Guide, "ver2.stage1.message.goto_forward");
            TextManager.SetText(DynamicTextName.InfoState, "ver2.stage1.message.goto_forward");
            checkGotoScript = localDrop.GetComponent<CheckGotoGoal>();

            // Rotation stays off after this step; it is turned back on elsewhere.
            exScript.CanRotating = false;
        }

        public override bool CheckSuccess()
        {
            NeedGoStraight();

            // The flag latches, so the swap repeats every frame once the trigger has fired.
            if (checkGotoScript.isGotoGoal)
            {
                broadDrop.SetActive(false);
                broadFake.SetActive(true);
            }


            // SuccessAction's timer only moves on frames where falling is reported.
            if (exScript.IsYumboFalling())
            {
                SuccessAction();
            }

            return isComplete;
        }




        public override void OnComplete()
        {
            arrowGuide.SetActive(true);
        }

        void SuccessAction()
        {
            exScript.canWorking = false;

            // The alert text is set only when the dialog opens, not on every frame.
            if (!GUIManager.IsGUIActive(GUIName.AlertDialog))
            {
                GUIManager.ShowGUI(GUIName.AlertDialog);
                TextManager.SetText(DynamicTextName.Alert, "message.YumboFalling");
            }

            localTime += Time.deltaTime;

            // At 60 fps this is about 300 falling frames before the fade is checked.
            if (localTime > 5.0f)
            {
                if (WasFadedIn(FadeImage, 1f))
                {
                    if (GUIManager.IsGUIActive(GUIName.AlertDialog))
                    {
                        TextManager.SetText(DynamicTextName.Alert, "null");
                        GUIManager.HideGUI(GUIName.AlertDialog);
                    }

                    // The reset keeps rotation and position together so the next step starts level
                    // at startPoint.
                    yumbo.transform.rotation = Quaternion.Euler(0, 0, 0);
                    yumbo.transform.position = startPoint;
                    isComplete = true;
                }
            }
        }

        void NeedGoStraight()
        {
            if (exScript.isPressForLeft && exScript.isPressForRight)
                exScript.CanGoing = true;
            else
                exScript.CanGoing = false;
        }
    }

}
