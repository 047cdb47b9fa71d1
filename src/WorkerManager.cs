/*
 * Pauses and resumes a worker's walk. Freeze clears the animator's IsMoving flag and pauses the
 * worker's DOTweenPath, and also the path on targetLookat's TargetLookatManager when targetLookat
 * is set; Thawing plays them all again. CheckDistanceWorker calls these when the excavator comes
 * near, and GetIsFreeze reports the current state.
 */
using Invector;
using UnityEngine;
using DG.Tweening;

public class WorkerManager : MonoBehaviour
{
	private DOTweenPath dOTween;
	private Animator animator;
	private bool isFreeze = false;
	private float localTime;
	public GameObject targetLookat;

	[HideInInspector]
	public bool isNearYumbo = false;

	InvertLookat lookatScript;
	TargetLookatManager targetLookatScript;

	// Start is called before the first frame update
	void Start()
	{
		lookatScript = GetComponent<InvertLookat>();
		dOTween = GetComponent<DOTweenPath>();
		animator = GetComponent<Animator>();
		animator.SetBool("IsMoving", true);
		if (targetLookat != null)
		{
			targetLookatScript = targetLookat.GetComponent<TargetLookatManager>();
		}
		Thawing();
	}

	// Update is called once per frame
	void Update()
	{
		// While not frozen, Thawing is applied again every frame, so paths paused elsewhere resume
		// on the next frame.
		if (!isFreeze)
		{
			Thawing();
		}
	}
	public void Freeze()
    {
		animator.SetBool("IsMoving", false);
		dOTween.DOPause();
		if (targetLookat != null)
		{
			targetLookatScript.dOTween.DOPause();
		}
		isFreeze = true;
		localTime = 0;
	}

	public void Thawing()
    {
		animator.SetBool("IsMoving", true);
		dOTween.DOPlay();
		if (targetLookat != null)
		{
			targetLookatScript.dOTween.DOPlay();
		}
		isFreeze = false;
	}

	public bool GetIsFreeze()
    {
		return isFreeze;
	}

}
