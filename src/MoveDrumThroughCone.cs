/*
 * A tutorial step in which the drum is carried to a goal point while the excavator is kept from
 * driving, which CheckSuccess reasserts every frame. Each frame it adds to the stage manager's
 * outside time while the drum is out of the go area. It shows height and outside alerts only while
 * that time is under 5 seconds and no reset has happened. It switches the guide text the first
 * time the drum is down. On completion the step succeeds only if the last road was passed.
 * Otherwise it clears completion and asks for the drum to be picked up again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MoveDrumThroughCone : NextStepCondition
{
    Text txtGuide, txtInfo, txtAlert;
    GameObject st3, drum, goalPoint, volvo;
    Excavator exScript;
    DrumControl drumScript;
    Ver1Stage3Manager st3Script;
    bool wasDownDrum, isResetDum;

    public MoveDrumThroughCone(Ver1Stage3Manager _st3Script, GameObject _volvo, GameObject _drum, GameObject _goalPoint)
    {
        st3Script = _st3Script;
        volvo = _volvo;
        drum = _drum;
        goalPoint = _goalPoint;
    }



    public override void OnStart()
    {
        TextManager.SetText(DynamicTextName.Guide, "stage3.step4.ThroughDrumToPoint");
        TextManager.SetText(DynamicTextName.InfoState, "stage3.step4.ThroughDrumToPoint");

        drumScript = drum.GetComponent<DrumControl>();
        exScript = volvo.GetComponent<Excavator>();

        exScript.CanGoing = false;
        drumScript.isDownDrum = false;

        isResetDum = false;

        goalPoint.transform.position = new Vector3(153.08f, -46.97f, -38.21f);
        goalPoint.SetActive(true);
        
    }

    public override void OnComplete()
    {
        drumScript.isComplete = false;
        goalPoint.SetActive(false);

        TextManager.SetText(DynamicTextName.Alert, "null");
        GUIManager.HideGUI(GUIName.AlertDialog);
    }

    public override bool CheckSuccess()
    {
        CalculateTimeDrumOutSide();

        // Once isResetDum is set it stays set until the next OnStart, so after a failed placement
        // these alerts stop.
        if (st3Script.timeDrumOutside < 5.0f && !isResetDum)
        {
            st3Script.AlertDrumHeight();

            if (!GUIManager.IsGUIActive(GUIName.AlertDialog))
                st3Script.AlertDrumOutside();
        }


        if (drumScript.isDownDrum && !wasDownDrum)
        {
            TextManager.SetText(DynamicTextName.Guide, "stage3.PutDrumDown");
            TextManager.SetText(DynamicTextName.InfoState, "stage3.PutDrumDown");
            wasDownDrum = true;
        }

        exScript.CanGoing = false;

        if (drumScript.isComplete)
        {
            if(drumScript.isPassLastRoad)
                return true;

            drumScript.isComplete = false;

            isResetDum = true;
            st3Script.isResetDrum = false;
            st3Script.PutDrumUpAgain("stage3.PutDrumUpAgain");
        }

        return false;
    }


    IEnumerator PutDrumUpAgain()
    {
        yield return new WaitForSeconds(5.0f);
    }


    public void CalculateTimeDrumOutSide()
    {
        if (!drumScript.isInGoArea)
            st3Script.timeDrumOutside += Time.deltaTime;
        else
            st3Script.timeDrumOutside = 0;
    }
}
