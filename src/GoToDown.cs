/*
 * A step that guides the excavator down while watching two CheckDownBucket targets. When goal5
 * reports isGotoDown, driving stops. When goal2 reports isBoolTankThread, the step ends.
 * Completion adds 8 to the stage percent and turns driving back on.
 */
using UnityEngine;
using UnityEngine.UI;


public class GoToDown : NextStepCondition
{
    GameObject vovlo;
    GameObject goal2;
    GameObject goal5;
    Collider targetCollider;
    CheckDownBucket goal2Script;
    CheckDownBucket goal5Script;

    Text txtGuide;

    Excavator exScript;
    Ver2Stage1Manager stage1Controler;

    public GoToDown(GameObject _vovlo, GameObject _targetForwardThread, GameObject _targetTankThread, Ver2Stage1Manager _stageControl)
    {
        vovlo = _vovlo;
        goal2 = _targetForwardThread;
        goal5 = _targetTankThread;
        stage1Controler = _stageControl;
    }

    /// <summary>
    /// Every poll has a side effect: once goal5 reports isGotoDown, CanGoing is set false on each
    /// call, whether or not the step passes.
    /// </summary>
    public override bool CheckSuccess()
    {
        if (goal5Script.isGotoDown)
        {
            exScript.CanGoing = false;
        }
        if (goal2Script.isBoolTankThread)
        {
            return true;
        }
        return false;
    }

    public override void OnStart()
    {
        TextManager.SetText(DynamicTextName.Guide, "ver2.stage1.message.goto_down");
        goal2Script = goal2.GetComponent<CheckDownBucket>();
        goal5Script = goal5.GetComponent<CheckDownBucket>();
        exScript = vovlo.GetComponent<Excavator>();
    }

    public override void OnComplete()
    {
        stage1Controler.UpdatePercent(8);
        exScript.CanGoing = true;
    }
}
