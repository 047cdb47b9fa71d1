/*
 * A tutorial step in which the excavator carries the drum toward a goal point while the stage
 * manager's alerts run every frame. OnStart sets the guide texts, caches the drum and excavator
 * scripts, places the goal point and shows a moving arrow. CheckSuccess is polled until the drum
 * script sets isComplete. When the drum script reports the stop point, driving is blocked and a
 * put-down alert is shown. OnComplete clears isComplete, hides the goal and alert, and lets the
 * excavator drive again.
 */
using UnityEngine;


public class GotoStartPoint : NextStepCondition
{
	private const float MIN_ARROW_HIGH = -46.0f;

    bool wasDownDrum;
	GameObject yumbo, drum, goalPoint, arrow;
	Ver1Stage3Manager st3Script;
	Excavator exScript;
	DrumControl drumScript;

    Vector3 startArrow;


    public GotoStartPoint(Ver1Stage3Manager _st3Script, GameObject _yumbo, GameObject _drum, GameObject _goalPoint, GameObject _arrow)
	{
		st3Script = _st3Script;
		yumbo = _yumbo;
		drum = _drum;
		goalPoint = _goalPoint;
		arrow = _arrow;
	}



	public override void OnStart()
	{
		TextManager.SetText(DynamicTextName.Guide, "stage3.step1.GotoStartPoint");
		TextManager.SetText(DynamicTextName.InfoState, "stage3.step1.GotoStartPoint");

		drumScript = drum.GetComponent<DrumControl>();
		exScript = yumbo.GetComponent<Excavator>();

		goalPoint.transform.position = new Vector3(151.79f, -47.049f, -23.45f);

		// This is the point the arrow jumps back to in MoveArrow.
		startArrow = new Vector3(151.79f, -42.24f, -23.45f);

		goalPoint.SetActive(true);
		arrow.SetActive(true);
    }

	public override void OnComplete()
	{
		drumScript.isComplete = false;
		goalPoint.SetActive(false);
		exScript.CanGoing = true;
		GameObject.Find("CheckDrumDown").SetActive(false);

		TextManager.SetText(DynamicTextName.Alert, "null");
		GUIManager.HideGUI(GUIName.AlertDialog);
    }

	public override bool CheckSuccess()
	{
		if (arrow.activeInHierarchy)
			MoveArrow();

		st3Script.AlertCheckBar();
		if (!st3Script.isNearBar)
			st3Script.AlertDrumHeight();
		
		if (!GUIManager.IsGUIActive(GUIName.AlertDialog))
			st3Script.AlertDrumOutside();

		if (drumScript.isStopPointStep1)
		{
			exScript.CanGoing = false;

			if (!GUIManager.IsGUIActive(GUIName.AlertDialog))
			{
				GUIManager.ShowGUI(GUIName.AlertDialog);
				TextManager.SetText(DynamicTextName.Alert, "stage3.Alert.PutDrumDown");
			}

		}

		// wasDownDrum makes the guide text switch once, on the first frame isDownDrum is seen.
		if (drumScript.isDownDrum && !wasDownDrum)
		{
            arrow.SetActive(false);

			TextManager.SetText(DynamicTextName.Guide, "stage3.PutDrumDown");
			TextManager.SetText(DynamicTextName.InfoState, "stage3.PutDrumDown");
			wasDownDrum = true;
		}

		if (drumScript.isComplete)
			return true;

		return false;
	}

	/// <summary>
	/// Moves the arrow along its local down axis at 2 units per second and resets it to startArrow
	/// below MIN_ARROW_HIGH. If the arrow is upright, going from y -42.24 to -46 is 3.76 units,
	/// about 1.9 seconds per loop.
	/// </summary>
	void MoveArrow()
	{
		arrow.transform.Translate( Vector3.down * Time.deltaTime * 2.0f );

        if( arrow.transform.position.y < MIN_ARROW_HIGH )
            arrow.transform.position = startArrow;
	}

}
