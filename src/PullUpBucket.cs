/*
 * A step that asks for the bucket to be pulled up. It passes when the target's CheckDownBucket
 * reports isGotoDown, and completion stops the excavator from driving.
 */
using UnityEngine;
using UnityEngine.UI;


public class PullUpBucket : NextStepCondition
{
	GameObject vovlo;
	GameObject goal2;
	Collider targetCollider;
	CheckDownBucket scriptCheckDownBucket;

	Text txtGuide;

	Excavator exScript;
	Ver2Stage1Manager stage1Controler;

	public PullUpBucket(GameObject _vovlo, GameObject _target, Ver2Stage1Manager _stageControl)
	{
		vovlo = _vovlo;
		goal2 = _target;
		stage1Controler = _stageControl;
	}

	public override bool CheckSuccess()
	{
		if (scriptCheckDownBucket.isGotoDown)
		{
			return true;
		}
		return false;
	}

	public override void OnStart()
	{
		TextManager.SetText(DynamicTextName.Guide, "ver2.stage1.message.pull_up_bucket");
		scriptCheckDownBucket = goal2.GetComponent<CheckDownBucket>();
		// Clearing the flag first means a value left true by an earlier step cannot pass this one
		// at once.
		scriptCheckDownBucket.isGotoDown = false;
		exScript = vovlo.GetComponent<Excavator>();
	}

	public override void OnComplete()
	{
		stage1Controler.UpdatePercent(0);
		exScript.CanGoing = false;
	}
}
