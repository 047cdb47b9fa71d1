/*
 * A step that asks the player to move to a target. It passes when the target's CheckGotoTarget
 * reports isGotoTarget, and completing it adds 8 to the stage percent.
 */
using UnityEngine;
using UnityEngine.UI;


public class GotoTarget : NextStepCondition
{
    GameObject vovlo;
    GameObject target;
    Collider targetCollider;
    CheckGotoTarget checkGotoTargetScript;

    Text txtGuide;

    Ver2Stage1Manager stage1Controler;

    public GotoTarget(GameObject _vovlo, GameObject _target, Ver2Stage1Manager _stageControl)
    {
        vovlo = _vovlo;
        target = _target;
        stage1Controler = _stageControl;
    }

    public override bool CheckSuccess()
    {
        if (checkGotoTargetScript.isGotoTarget)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The check script is fetched here, so CheckSuccess depends on OnStart having run first.
    /// </summary>
    public override void OnStart()
    {
        TextManager.SetText(DynamicTextName.Guide, "ver2.stage1.message.move_to_target");
        checkGotoTargetScript = target.GetComponent<CheckGotoTarget>();
    }

    public override void OnComplete()
    {
        stage1Controler.UpdatePercent(8);
    }
}
