using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Stage 4 step: succeeds when the number of objects fully on the truck bed reaches numberPickObj.
/// </summary>
public class PickMaterialObject : NextStepCondition
{
	string objName, guideLocalizeKey, infoLocalizeKey;
	int index, numberPickObj;

	Text txtGuide, txtInfo;
	GameObject volvo, planeTruck;
	Excavator exScript;
	PlaneTruckCollision planeScript;


	public PickMaterialObject(GameObject _volvo, GameObject _planeTruck, string _guideLocalizeKey, string _infoLocalizeKey, string _objName, int _numberPickObj)
	{
		volvo = _volvo;
        planeTruck = _planeTruck;
		guideLocalizeKey = _guideLocalizeKey;
		infoLocalizeKey = _infoLocalizeKey;
        objName = _objName;
		numberPickObj = _numberPickObj;
    }



	public override void OnStart()
	{
		exScript = volvo.GetComponent<Excavator>();
        planeScript = planeTruck.GetComponent<PlaneTruckCollision>();

        planeScript.SetobjName(objName);

        TextManager.SetText(DynamicTextName.Guide, guideLocalizeKey);
		TextManager.SetText(DynamicTextName.InfoState, infoLocalizeKey);
	}


	public override bool CheckSuccess()
	{
		TextManager.SetText(DynamicTextName.Percent, ((int)GetPercent()).ToString() + "%");

		// More objects than numberPickObj also reach 100, which finishes.
		if( GetPercent() >= 100 )
			return true;

		return false;
	}


    float GetPercent()
    {
        // Example: 3 of 4 objects gives (3/4)*100 = 75, and more than numberPickObj shows 100.
        // numberPickObj of 0 would divide by zero.
        return Mathf.Min(((float)planeScript.percent / (float)numberPickObj) * 100, 100);
	}


	public override void OnComplete()
	{
		TextManager.SetText(DynamicTextName.Percent, "100%");
    }
}
