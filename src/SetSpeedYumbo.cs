using UnityEngine;


/// <summary>
/// Scales the Excavator's movement and wheel-turn speeds once, at Start, so the multipliers must be
/// set before the scene runs.
/// </summary>
public class SetSpeedYumbo : MonoBehaviour
{
	public float multiplyMoveSpeed;
	public float multiplyRotSpeed;


	Excavator exScript;



	private void Start()
	{
		exScript = GetComponent<Excavator>();
		
		exScript.SetMoveSpeed( exScript.GetMoveSpeed() * multiplyMoveSpeed );
		// The wheel rotation speed is scaled by multiplyMoveSpeed here, so multiplyRotSpeed has no
		// effect in this method.
		exScript.SetRotateWheelSpeed( exScript.GetRotateWheelSpeed() * multiplyMoveSpeed );
	}

}
