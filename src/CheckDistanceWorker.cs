using UnityEngine;

/// <summary>
/// Stops this worker while the excavator is close in front of it, and sends the instructor to idle
/// when the machine is also not working.
/// </summary>
public class CheckDistanceWorker : MonoBehaviour
{
	private WorkerManager workerScript;
	private const float MIN_DISTANCE_YUMBO_DIRTPILE = 14f;
	private const float MIN_DISTANCE_WORKER_YUMBO = 5f;
	private const float WORKER_HEIGHT = 2.0f;
	public GameObject dirtPile;
	public GameObject yumbo;
	public Transform target;
	private Animator animator;
	private Excavator exScript;
	public InstructorManager instructorScript;

	// Start is called before the first frame update
	void Start()
	{
		animator = GetComponent<Animator>();
		workerScript = GetComponent<WorkerManager>();
		exScript = yumbo.GetComponent<Excavator>();
	}

	// Update is called once per frame
	void Update()
	{
		if (IsWorkerNearYumbo() && !workerScript.GetIsFreeze())
		{
			workerScript.Freeze();
		}
		else if (!IsWorkerNearYumbo() && workerScript.GetIsFreeze())
		{
			workerScript.Thawing();
		}

		if (workerScript.GetIsFreeze() && !exScript.IsYumboWorking())
		{
			instructorScript.ActiveIdleAnimation();
		}
	}

	private bool IsWorkerNearYumbo()
	{
		
		return IsRayCastYumbo();
	}	

	/// <summary>
	/// Casts twenty rays at 0.1 steps up to 2 m of height toward target, each 5 m long, on
	/// the "Yumbo" layer; one hit is enough.
	/// </summary>
	private bool IsRayCastYumbo()
	{
		bool isDetect = false;
		var positionWorker = gameObject.transform.position;
		var direction = target.position - gameObject.transform.position;
		for (float rayHeight = 0; rayHeight <= WORKER_HEIGHT; rayHeight += 0.1f)
		{
			positionWorker.y = gameObject.transform.position.y + rayHeight;
			RaycastHit hit;
			Ray ray = new Ray(positionWorker, direction);

			if (Physics.Raycast(ray, out hit, MIN_DISTANCE_WORKER_YUMBO, LayerMask.GetMask("Yumbo")))
			{
				isDetect = true;
			}
		}
		return isDetect;
	}
}
