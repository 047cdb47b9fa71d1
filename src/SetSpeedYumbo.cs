/*
 * Scales the excavator's move and wheel-rotation speeds once at start by the inspector
 * multipliers; 0 stops it and 2 doubles.
 */
using UnityEngine;


public class SetSpeedYumbo : MonoBehaviour
{
	public float multiplyMoveSpeed;
	public float multiplyRotSpeed;


	Excavator exScript;



	private void Start()
	{
		exScript = GetComponent<Excavator>();
		
		exScript.SetMoveSpeed( exScript.GetMoveSpeed() * multiplyMoveSpeed );
		exScript.SetRotateWheelSpeed( exScript.GetRotateWheelSpeed() * multiplyRotSpeed );
	}

}
