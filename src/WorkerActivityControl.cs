/*
 * Makes a worker walk back and forth between its start position and beginTarget through a
 * WorkerController, which is added if absent. Each frame, rays at several heights toward
 * raycastTarget look for another object on the Worker layer. If one is hit whose NavMeshObstacle
 * is off, and this worker's own obstacle is also off, the worker stops. With no hit and its own
 * obstacle on, it resumes toward its target. A worker that falls is deactivated two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class WorkerActivityControl : MonoBehaviour
{
	private WorkerController workerScript;

	private NavMeshObstacle obstacle;
	private Vector3 currentTarget;
	private Vector3 beginPosition;

	private bool wasDetectedHuman = false;
	private bool wasChangeTarget = false;

	private const float WORKER_HEIGHT = 2.0f;

	public Transform raycastTarget;
	public Vector3 beginTarget;

	private void Awake()
	{
		workerScript = GetComponent<WorkerController>();
		if (!workerScript)
		{
			workerScript = gameObject.AddComponent<WorkerController>();
		}
		obstacle = GetComponent<NavMeshObstacle>();
	}

	// Start is called before the first frame update
	void Start()
	{
		currentTarget = beginTarget;
		beginPosition = transform.position;
		obstacle.enabled = false;
		workerScript.Move(currentTarget);
	}

	// Update is called once per frame
	void Update()
	{
		if (workerScript.isFall)
		{
			StartCoroutine(DisableWhenFalling());
		}
		// wasDetectedHuman here comes from the previous frame's ray check, because
		// ActivityDetectedHuman runs after this line.
		if (workerScript.IsStopMove() && !workerScript.isFall && !wasDetectedHuman)
		{
			SetMoveTarget();
		}
		ActivityDetectedHuman();
	}

	private void SetMoveTarget()
	{
		// Comparing with == works because currentTarget is only ever assigned one of these two
		// stored values.
		if (currentTarget == beginTarget)
		{
			currentTarget = beginPosition;
			workerScript.Move(currentTarget);
		}
		else if (currentTarget == beginPosition)
		{
			currentTarget = beginTarget;
			workerScript.Move(currentTarget);
		}
	}

	IEnumerator DisableWhenFalling()
	{
		yield return new WaitForSeconds(2f);
		gameObject.SetActive(false);
	}

	private void ActivityDetectedHuman()
	{
		GameObject detectedObject = HumanDetected();
		if (detectedObject)
		{
			NavMeshObstacle collideObstacle = detectedObject.GetComponent<NavMeshObstacle>();
			if (collideObstacle && !collideObstacle.enabled && !obstacle.enabled)
			{
				workerScript.Stop();
			}
		}
		else if (obstacle.enabled)
		{
			workerScript.Move(currentTarget);
		}
	}

	private GameObject HumanDetected()
	{
		var positionWorker = gameObject.transform.position;
		var direction = raycastTarget.position - gameObject.transform.position;
		for (float rayHeight = 0; rayHeight <= WORKER_HEIGHT; rayHeight += 0.1f)
		{
			positionWorker.y = gameObject.transform.position.y + rayHeight;
			RaycastHit hit;
			Ray ray = new Ray(positionWorker, direction);

			if (Physics.Raycast(ray, out hit, 5f, LayerMask.GetMask("Worker")))
			{
				// Hits on this worker's own collider are skipped, so the next ray height is tried
				// instead.
				if (hit.collider.gameObject != gameObject)
				{
					wasDetectedHuman = true;
					return hit.collider.gameObject;
				}
			}
		}
		wasDetectedHuman = false;
		return null;
	}
}
