/*
 * Guides the user to drive the excavator into the electrical wire and ends the step a few seconds
 * after the contact. OnStart sets the guide texts and blocks lowering the big arm. CheckSuccess
 * turns the arrow toward GoalPoint on each call and watches wireScript.isCollisonWire. OnComplete
 * hides the goal point.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A state where user need to cut off an electrial wire
/// </summary>
namespace NoVRSafetySim1
{    
    public class CutOffWire : NextStepCondition
    {
        private Excavator exScript;
        private GameObject Arrow;
        private GameObject GoalPoint;
        private ElectricalWireCollision wireScript;
        private Image FadeImage;
        private bool isComplete;
        private float localTime;
        public CutOffWire(Excavator _exScript, GameObject _arrow, GameObject _goalpoint, ElectricalWireCollision _wireScript, Image _fadedImage)
        {
            exScript = _exScript;
            Arrow = _arrow;
            GoalPoint = _goalpoint;
            wireScript = _wireScript;
            FadeImage = _fadedImage;

        }
        public override void OnStart() {
            TextManager.SetText(DynamicTextName.Guide, "safetysim.stage1.guide");
            TextManager.SetText(DynamicTextName.InfoState, "safetysim.stage1.infodetail");
            exScript.changeCanDownBigArm(false);
        }
        public override bool CheckSuccess() {
            LookAtGoalPoint();
            if (wireScript.isCollisonWire)
            {
                SuccessActivity();
            }
            return isComplete;
        }
        public override void OnComplete()
        {
            GoalPoint.SetActive(false);
        }

        private void LookAtGoalPoint()
        {
            Vector3 direction = GoalPoint.transform.position - Arrow.transform.position;
            Quaternion toRotation = Quaternion.LookRotation(direction);
            // Multiplying on the right applies the fixed (90, 0, 180) degree offset in the arrow's
            // own frame, after the look rotation.
            toRotation *= Quaternion.Euler(90, 0, 180);
            Arrow.transform.rotation = toRotation;
        }
        private void SuccessActivity()
        {
            GUIManager.ShowGUI(GUIName.AlertDialog);
            TextManager.SetText(DynamicTextName.Alert, "safetysim.stage1.alert");
            exScript.canWorking = false;
            // localTime grows by Time.deltaTime on each call once the wire was hit. isComplete
            // needs more than 5 seconds of it and a passing WasFadedIn, and once set it is never
            // cleared, so later calls keep returning true.
            localTime += Time.deltaTime;
            if (localTime > 5 && WasFadedIn(FadeImage, 1f))
            {
                isComplete = true;
            }
        }
    }
}
