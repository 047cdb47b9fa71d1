/*
 * A tutorial step in which the excavator may turn but not drive while an arrow guides the operator
 * to the drum. CheckSuccess moves and aims the arrow every frame. It succeeds when the drum
 * script's isComplete turns true, as Step2CollisionShovel sets on a shovel trigger. OnComplete
 * shows the rope, hides the arrow and condition object, and clears isComplete.
 */
using UnityEngine;
using UnityEngine.UI;


public class PickDrumUp : NextStepCondition
{
	private const float MIN_DISTANCE_ARROW_DRUM = 1.0f;
	private const float MAX_DISTANCE_ARROW_DRUM = 3.5f;
	GameObject volvo, drum, rope, arrow, arrow2, shovel, condition;
	Text txtGuide, txtInfo;
	DrumControl drumScript;
	Excavator excaScript;


	public PickDrumUp(GameObject _volvo, GameObject _drum, GameObject _arrow, GameObject _arrow2, GameObject _rope, GameObject _shovel, GameObject _condition)
	{
		volvo = _volvo;
		drum = _drum;
		arrow = _arrow;
		arrow2 = _arrow2;
		rope = _rope;
		shovel = _shovel;
		condition = _condition;
	}



	public override void OnStart()
	{
		TextManager.SetText(DynamicTextName.Guide, "stage3.FollowArrow");
		TextManager.SetText(DynamicTextName.InfoState, "stage3.FollowArrow");

		drumScript = drum.GetComponent<DrumControl>();
		excaScript = volvo.GetComponent<Excavator>();

		excaScript.CanGoing = false;
		excaScript.CanRotating = true;


		drum.SetActive(true);
		arrow.SetActive(true);
		condition.SetActive(true);
	}

	public override void OnComplete()
	{
		rope.SetActive(true);
		arrow.SetActive(false);
		drumScript.isComplete = false;
		condition.SetActive(false);
	}


	public override bool CheckSuccess()
	{
		LookAtGoalPoint();

		if(drumScript.isComplete)
			return true;

		return false;
	}


	void LookAtGoalPoint()
	{
		Vector3 direFromPoint = drum.transform.position - arrow.transform.position;

		Quaternion rotateToPoint = Quaternion.LookRotation(direFromPoint);
		// The fixed Euler offset is applied after the look rotation, in the arrow's local frame.
		rotateToPoint *= Quaternion.Euler(90.0f, 0.0f, 180.0f);

		arrow.transform.rotation = rotateToPoint;

		// The arrow moves 5 units per second toward the drum and restarts from arrow2 once within
		// 1 unit, so it loops along the arrow2-to-drum line.
		arrow.transform.position = Vector3.MoveTowards(arrow.transform.position, drum.transform.position, 
                                                              5.0f * Time.deltaTime);

		if(Vector3.Distance(arrow.transform.position, drum.transform.position) < MIN_DISTANCE_ARROW_DRUM)
			arrow.transform.position = arrow2.transform.position;


		// Once arrow2 is within 3.5 units of the drum, the arrow hides and the guide changes. This
		// runs every frame, so the texts are set again on each frame while near.
		if(Vector3.Distance(arrow2.transform.position, drum.transform.position) < MAX_DISTANCE_ARROW_DRUM)
		{
			arrow.SetActive(false);
			TextManager.SetText(DynamicTextName.Guide, "stage3.step3.MoveToDrum");
			TextManager.SetText(DynamicTextName.InfoState, "stage3.step3.MoveToDrum");
		}
		else
			arrow.SetActive(true);
	}

}
