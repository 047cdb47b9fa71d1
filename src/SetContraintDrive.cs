/*
 * Turns one of the Excavator's thread-drive flags off while a collider tagged TrailerBar is inside
 * this trigger, and back on when it leaves. positionThread chooses which flag.
 */
using UnityEngine;

public class SetContraintDrive : MonoBehaviour
{
	private Excavator exScript;
	public enum PositionThread
	{
		LeftBack,
		LeftForward,
		RightBack,
		RightForward
	}

	public PositionThread positionThread = PositionThread.LeftBack;

	// Start is called before the first frame update
	void Start()
	{
		// The excavator is looked up once at Start by the object name Yumbo, and both trigger
		// handlers assume it was found.
		exScript = GameObject.Find("Yumbo").GetComponent<Excavator>();
	}

	private void OnTriggerEnter(Collider other)
	{
		
		if(other.gameObject.tag == "TrailerBar")
		{
			SetContraint(false);
		}

	}

	private void OnTriggerExit(Collider other)
	{

		if (other.gameObject.tag == "TrailerBar")
		{
			SetContraint(true);
		}

	}

	private void SetContraint(bool _canDrive)
	{
		// A value outside the four enum members matches no case and changes nothing.
		switch (positionThread)
		{
			case PositionThread.LeftBack:
				exScript.canDriveRightBackThread = _canDrive;
				break;
			case PositionThread.LeftForward:
				exScript.canDriveRightForwardThread = _canDrive;
				break;
			case PositionThread.RightBack:
				exScript.canDriveLeftBackThread = _canDrive;
				break;
			case PositionThread.RightForward:
				exScript.canDriveLeftForwardThread = _canDrive;
				break;
		}
	}
}
