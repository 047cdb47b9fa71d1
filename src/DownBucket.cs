/*
 * A step that asks the player to lower the bucket. It passes when the target's CheckDownBucket
 * reports isDownBucket. On completion it adds 8 to the stage percent and lets the excavator drive
 * again.
 */
using UnityEngine;
using UnityEngine.UI;


public class DownBucket : NextStepCondition
{
	GameObject vovlo;
	GameObject goal2;
	Collider targetCollider;
	CheckDownBucket scriptDownBucket;

	Text txtGuide;

	Excavator exScript;
	Ver2Stage1Manager stage1Controler;

	public DownBucket(GameObject _vovlo, GameObject _target, Ver2Stage1Manager _stageControl)
	{
		vovlo = _vovlo;
		goal2 = _target;
		stage1Controler = _stageControl;
	}

	public override bool CheckSuccess()
	{
		if (scriptDownBucket.isDownBucket)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Components are fetched here and not in the constructor, so CheckSuccess must not be called
	/// before OnStart.
	/// </summary>
	public override void OnStart()
	{
		TextManager.SetText(DynamicTextName.Guide, "ver2.stage1.message.down_bucket");
		scriptDownBucket = goal2.GetComponent<CheckDownBucket>();
		exScript = vovlo.GetComponent<Excavator>();
	}

	public override void OnComplete()
	{
		stage1Controler.UpdatePercent(8);
		exScript.CanGoing = true;
	}
}
