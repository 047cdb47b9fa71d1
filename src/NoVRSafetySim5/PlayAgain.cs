/*
 * Restores driving for a retry. It turns the excavator's work, movement and rotation back on, and
 * swaps the fake board back for the real one. It also hides the human player and arrow guide,
 * enables the excavator's camera and controller, and clears the grounding trigger flag. Each frame
 * the fade-out is polled and forward-only driving applies until the grounding flag latches again.
 * The step completes once the finish trigger's flag latches.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NoVRSafetySim5
{
    public class PlayAgain : NextStepCondition
    {
        GameObject broadDrop;
        GameObject broadFake;
        GameObject finishTarget;
        GameObject localDrop;
        
        GameObject yumboCamera;
        GameObject yumboController;       
        GameObject humanPlayer;
        GameObject arrowGuide;

        CheckGotoGoal finishCheck;
        CheckGotoGoal groundingCheck;
        Image FadeImage;
        Excavator exScript;

        public PlayAgain(GameObject _broadDrop, GameObject _broadFake, GameObject _localDrop, GameObject _finishTarget, Image _FadeImage, GameObject _humanPlayer, GameObject _yumboController, GameObject _yumboCamera, GameObject _arrowGuide, Excavator _exScript)
        {
            broadDrop = _broadDrop;
            broadFake = _broadFake;
            finishTarget = _finishTarget;
            localDrop = _localDrop;
            FadeImage = _FadeImage;
            yumboCamera = _yumboCamera;
            humanPlayer = _humanPlayer;
            yumboController = _yumboController;
            arrowGuide = _arrowGuide;
            exScript = _exScript;
        }


        public override void OnStart()
        {
            //Active Yumbom
            exScript.canWorking = true;
            // CheckSuccess overwrites this on its first frame, so movement still needs both
            // forward controls.
            exScript.CanGoing = true;
            exScript.CanRotating = true;

            broadDrop.SetActive(true);

            broadFake.SetActive(false);

            //Deactive HumanPlayer
            humanPlayer.SetActive(false);

            arrowGuide.SetActive(false);

            //Active Camera
            yumboController.SetActive(true);
            yumboCamera.SetActive(true);


            finishCheck = finishTarget.GetComponent<CheckGotoGoal>();
            groundingCheck = localDrop.GetComponent<CheckGotoGoal>();
            // CheckGotoGoal never clears its own flag, so without this reset a true value left
            // from an earlier run would skip the forward-only rule.
            groundingCheck.isGotoGoal = false;
        }

        public override bool CheckSuccess()
        {
            // The fade result is not used; it is only polled each frame.
            WasFadedOut(FadeImage, 2f);

            if (!groundingCheck.isGotoGoal)
            {
                // After the grounding flag latches, CanGoing is no longer updated here and keeps
                // its last value.
                NeedGoStraight();
            }

            if (finishCheck.isGotoGoal)
            {
                return true;
            }

            return false;
        }

        public override void OnComplete()
        {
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
