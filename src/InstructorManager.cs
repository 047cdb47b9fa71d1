/*
 * Drives an instructor across the NavMesh toward a spot near the excavator. It picks
 * instructorTarget when the main camera can see it and instructorTarget2 when it cannot, and it
 * re-targets on every frame while canMove holds. When the agent stops, the instructor turns to
 * face the excavator and new moves are blocked for TIME_TO_MOVE seconds; after that the target is
 * chosen again.
 */
using CustomUtils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class InstructorManager : WorkerController
{

	private const float TIME_TO_MOVE = 3.0f;

	public Transform instructorTarget;
	public Transform instructorTarget2;
	public Transform yumbo;
	public bool canMove = true;

	private float moveSpeed = 5f;
	private Vector3 firstPosYumbo;
	private float localTime = 0f;
	Camera mainCam;
	// Start is called before the first frame update
	void Start()
	{
		firstPosYumbo = yumbo.position;
		mainCam = Camera.main;
		Move(instructorTarget.position);
		canMove = true;

	}

	// Update is called once per frame
	void Update()
	{
		base.Update();
		if (canMove && path.status == NavMeshPathStatus.PathComplete)
		{
			if (!CameraUtils.IsInView(mainCam, instructorTarget.gameObject, LayerMask.GetMask("Default")) ||
				path.status == NavMeshPathStatus.PathPartial)
			{
				Move(instructorTarget2.position);
			}
			else
			{
				Move(instructorTarget.position);
			}
		}
		if (agent.enabled)
		{
			CheckStopMove();
		}

	}

	private void CheckStopMove()
	{
		if (IsStopMove())
		{
			if (canMove)
			{
				canMove = false;
				// One 3 s coroutine per stop, so canMove turns true again 3 s after it.
				StartCoroutine(SetCanMove());
			}
			// Using the instructor's own y keeps the LookAt level, so it turns only around the
			// vertical axis even when the excavator sits higher or lower.
			Vector3 dirPos = new Vector3(yumbo.position.x, transform.position.y, yumbo.position.z);
			transform.LookAt(dirPos);
		}
	}

	IEnumerator SetCanMove()
	{
		yield return new WaitForSeconds(TIME_TO_MOVE);
		canMove = true;
	}

}
