/*
 * A step that guides the excavator forward to the first goal. It passes when that goal's
 * CheckGotoGoal1 reports isGotoGoal1. It also sets the info text, and on completion it stops the
 * excavator.
 */
using UnityEngine;
using UnityEngine.UI;


public class GoToFoward : NextStepCondition
{
	GameObject vovlo;
	GameObject goal1;
	Collider targetCollider;
	CheckGotoGoal1 scriptGoal1;

	Text txtGuide;
	Text txtInfoState;

	Excavator exScript;
	Ver2Stage1Manager stage1Controler;

	bool addPercent = false;

	public GoToFoward(GameObject _vovlo, GameObject _target, Ver2Stage1Manager _stageControl)
	{
		vovlo = _vovlo;
		goal1 = _target;
		stage1Controler = _stageControl;
	}

	public override bool CheckSuccess()
	{
		if (scriptGoal1.isGotoGoal1)
		{
			return true;
		}
		return false;
	}

	public override void OnStart()
	{
		TextManager.SetText(DynamicTextName.Guide, "ver2.stage1.message.goto_forward");
		TextManager.SetText(DynamicTextName.InfoState, "ver2.stage1.info_detail");
		scriptGoal1 = goal1.GetComponent<CheckGotoGoal1>();
		exScript = vovlo.GetComponent<Excavator>();
	}

	public override void OnComplete()
	{
		// addPercent stops the 8 points from being added twice if OnComplete runs again. CanGoing
		// is still cleared on every call.
		if (!addPercent)
		{
			stage1Controler.UpdatePercent(8);
			addPercent = true;
		}
		exScript.CanGoing = false;

	}
}
