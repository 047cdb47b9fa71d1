/*
 * A step that asks the player to turn toward the truck. It passes when the target's
 * CheckDownBucket reports isDownBucket, and completion adds 8 to the stage percent and lets the
 * excavator drive.
 */
using UnityEngine;
using UnityEngine.UI;


public class TurnTowardBucket : NextStepCondition
{
	GameObject vovlo;
	GameObject goal3;
	Collider targetCollider;
    CheckDownBucket scriptDownBucket;

	Text txtGuide;

	Excavator exScript;
    Ver2Stage1Manager stage1Controler;

    public TurnTowardBucket(GameObject _vovlo, GameObject _target, Ver2Stage1Manager _stageControl)
	{
		vovlo = _vovlo;
		goal3 = _target;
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

	public override void OnStart()
	{
		TextManager.SetText(DynamicTextName.Guide, "ver2.stage1.message.turn_toward_truck");
		scriptDownBucket = goal3.GetComponent<CheckDownBucket>();
		// Resetting isDownBucket first means a true value left by an earlier step has to be raised
		// again here.
		scriptDownBucket.ChangeIsDownBucket(false);
		exScript = vovlo.GetComponent<Excavator>();
	}

	public override void OnComplete()
	{
        stage1Controler.UpdatePercent(8);
        exScript.CanGoing = true;
	}
}
