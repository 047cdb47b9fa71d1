/*
 * A tutorial step that moves the drum and goal point to fixed positions, hides the rope and lets
 * the excavator drive and turn. It succeeds once the excavator's collider script reports reaching
 * the target. OnComplete hides the goal and clears that flag.
 */
using UnityEngine;


public class GotoStopPoint : NextStepCondition
{
	GameObject volvo, drum, rope, goalPoint, boxAlert;
	DrumControl drumScript;
	Excavator excaScript;
    YumboColliderScript YCScript;
    

	public GotoStopPoint(GameObject _volvo, GameObject _drum, GameObject _rope, GameObject _goalPoint)
	{
		volvo = _volvo;
		drum = _drum;
        rope = _rope;
		goalPoint = _goalPoint;
	}



	public override void OnStart()
	{
		TextManager.SetText(DynamicTextName.Guide, "stage3.step2.GotoStopPoint");
		TextManager.SetText(DynamicTextName.InfoState, "stage3.step2.GotoStopPoint");

		excaScript = volvo.GetComponent<Excavator>();
        YCScript = volvo.GetComponent<YumboColliderScript>();

        drum.transform.position = new Vector3(151.79f, -46.169f, -23.45f);
		goalPoint.transform.position = new Vector3(149.62f, -46.749f, -32.74f);

		rope.SetActive(false);

        excaScript.CanGoing = true;
        excaScript.CanRotating = true;
        goalPoint.SetActive(true);
    }

	public override void OnComplete()
	{
		goalPoint.SetActive(false);
        // Resetting the flag means the next true value must come from a new trigger hit.
        YCScript.isTriggerTarget = false;
    }

	public override bool CheckSuccess()
	{
        if (YCScript.isTriggerTarget)
            return true;

        return false;
    }

}
