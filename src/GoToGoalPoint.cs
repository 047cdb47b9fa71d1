/*
 * A tutorial step that guides the vehicle through three fixed points. OnStart sets the guide and
 * info localization keys, fills the point list, shows the arrow and spawns a copy of the target
 * template at the first point. ArrowControl destroys a reached target. CheckSuccess, polled each
 * frame, then sees the destroyed target compare equal to null and spawns the next point's copy.
 * Success is reported once index is at the last point and the arrow's is_trigger flag is set.
 * OnComplete hides the arrow.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GoToGoalPoint : NextStepCondition
{
    GameObject volvo;
    Text guideText, txtInfo;

    string stepName;
    GameObject target, targetTemplate, arrow;

    List<Vector3> targetPos = new List<Vector3>();
    
    int index;
    ArrowControl arrowControl;
    DFTGames.Localization.Localize localizeGuideText;
    DFTGames.Localization.Localize locallizeInfoText;
    public GoToGoalPoint(GameObject _volvo, Text _guideText, Text _infoText, string _stepName, GameObject _target, GameObject _arrow)
    {
        volvo = _volvo;
        guideText = _guideText;
        txtInfo = _infoText;
        stepName = _stepName;
        targetTemplate = _target;
        arrow = _arrow;
    }

    public override bool CheckSuccess()
    {
        // After the last target is reached, no Target remains for ArrowControl to find, so
        // is_trigger stays set and this returns true.
        if (index == targetPos.Count - 1 && arrowControl.is_trigger) 
        {
            return true;
        }
        if(target == null)
        {
            addTaget();
        }
        
        return false;
    }

    public override void OnStart()
    {
        localizeGuideText = guideText.GetComponent<DFTGames.Localization.Localize>();
        localizeGuideText.ChangeLocalizationKey("message.step03_go_to_list_point");
        locallizeInfoText = txtInfo.GetComponent<DFTGames.Localization.Localize>();
        locallizeInfoText.ChangeLocalizationKey("message.step03.infodetail");
        addArrowPos();
        arrow.SetActive(true);
        arrowControl = arrow.GetComponent<ArrowControl>();
        setTarget(targetPos[0]);
    }

    public override void OnComplete()
    {
        arrow.SetActive(false);
    }

    private void addArrowPos()
    {
        // Three points, so index runs from 0 to 2.
        targetPos.Add(new Vector3(160.33f, -42.3f, -17.4f));
        targetPos.Add(new Vector3(157.43f, -42.3f, -43.4f));
        targetPos.Add(new Vector3(164.86f, -42.3f, -17.4f));
    }

    private void setTarget(Vector3 pos)
    {
        // Each point gets its own copy of targetTemplate.
        target = GameObject.Instantiate(targetTemplate, pos, Quaternion.identity);
        target.SetActive(true);
    }

    public void addTaget()
    {
        if (index < (targetPos.Count -1))
        {
            // Pre-increment advances index before reading, so the next point is used. At the last
            // index, nothing more is spawned.
            setTarget(targetPos[++index]);
        }
    }
}
