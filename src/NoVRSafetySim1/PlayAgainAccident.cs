/*
 * Restarts the wire scenario with the excavator under user control, and ends it as a failure on
 * touching the wire or as a success on reaching the target. OnStart gives control back to the
 * excavator camera and controller, hides the player and the wire, shows GoalPoint, clears the wire
 * collision flag and moves the excavator to defaultYumboPos. CheckSuccess then waits for the
 * fade-out check before looking at either flag, and SuccessActivity shows the finish dialog with
 * the matching title.
 */
using UnityEngine;
using UnityEngine.UI;
using Obi;

/// <summary>
/// A state where collision with Wire if player drive Yumbo without guide
/// instead show the collision with Wire, safety yumbo will teleport to Destination show user the safety control
/// </summary>
namespace NoVRSafetySim1
{
    public class PlayAgainAccident : NextStepCondition
    {
        private GameObject yumbo;
        private GameObject yumboCamera;
        private GameObject yumboController;
        private GameObject humanPlayer;
        private GameObject wire;
        private ElectricalWireCollision wireScript;
        private GameObject GoalPoint;
        private Vector3 defaultYumboPos;
        private Image FadeImage;
        private Excavator exScript;
        private YumboColliderScript exPhysicScript;
        private ObiRope ropeScript;
        public PlayAgainAccident(GameObject _yumbo, Vector3 _defaultYumboPos, GameObject _yumboCamera, GameObject _yumboController, GameObject _humanPlayer, GameObject _wire, ElectricalWireCollision _wireScript, GameObject _GoalPoint, Image _FadeImage)
        {
            yumbo = _yumbo;
            defaultYumboPos = _defaultYumboPos;
            yumboCamera = _yumboCamera;
            yumboController = _yumboController;
            humanPlayer = _humanPlayer;
            wire = _wire;
            wireScript = _wireScript;
            GoalPoint = _GoalPoint;
            FadeImage = _FadeImage;
        }
        public override void OnStart()
        {
            TextManager.SetText(DynamicTextName.Guide, "safetysim.stage1.gosafety");
            TextManager.SetText(DynamicTextName.InfoState, "safetysim.stage1.gosafety");
            exScript = yumbo.GetComponent<Excavator>();
            exPhysicScript = yumbo.GetComponent<YumboColliderScript>();
            ropeScript = wire.GetComponent<ObiRope>();
            humanPlayer.SetActive(false);
            yumboCamera.SetActive(true);
            yumboController.SetActive(true);
            ropeScript.OnDestroy();
            wire.SetActive(false);
            GoalPoint.SetActive(true);
            // Clearing the flag here keeps a contact from before this step from being read by
            // CheckSuccess as a failure.
            wireScript.isCollisonWire = false;
            exScript.changeCanDownBigArm(true);
            exScript.canWorking = true;
            yumbo.transform.position = defaultYumboPos;
            GUIManager.HideGUI(GUIName.AlertDialog);

        }
        public override bool CheckSuccess()
        {
            if (WasFadedOut(FadeImage, 2f))
            {
                // The wire flag is tested first, so if the wire contact and
                // exPhysicScript.isTriggerTarget are both true on the same call, the run counts as
                // a failure.
                if (wireScript.isCollisonWire)
                {
                    SuccessActivity(false);
                    return true;
                }
                else
                    if (exPhysicScript.isTriggerTarget)
                {
                    SuccessActivity(true);
                    return true;
                }
            }
            return false;
        }
        public override void OnComplete()
        {
        }
        /// <summary>
        /// isSuccess only picks the finish title and, on failure, adds the alert dialog. Both paths
        /// show FinishDialog and stop the excavator from working.
        /// </summary>
        private void SuccessActivity(bool isSuccess)
        {
            if (isSuccess)
            {
                TextManager.SetText(DynamicTextName.FinishTitle, "message.FinishTutorial");
            }
            else
            {
                TextManager.SetText(DynamicTextName.FinishTitle, "message.FailTutorial");
                GUIManager.ShowGUI(GUIName.AlertDialog);
                TextManager.SetText(DynamicTextName.Alert, "safetysim.stage1.alert");
            }
            GUIManager.ShowGUI(GUIName.FinishDialog);
            exScript.canWorking = false;
        }
    }
}
