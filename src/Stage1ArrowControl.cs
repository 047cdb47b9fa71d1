using UnityEngine;

/// <summary>
/// Rotates this object each frame to point from volvo toward target, until a Target reached removes it.
/// </summary>
public class Stage1ArrowControl : MonoBehaviour {
	public GameObject volvo, backBar, forwardBar, leftBar, rightBar;
	GoToGoalPoint gotopoint;
	Transform target; 
	public bool is_trigger=false;
	
	// Use this for initialization
	void Start () {
		target = new GameObject("Stage1ArrowTarget").transform;
		target.position = new Vector3(rightBar.transform.position.x - leftBar.transform.position.x, backBar.transform.position.y, forwardBar.transform.position.z - backBar.transform.position.z);		
	}
	
	// Update is called once per frame
	void Update () {
		is_trigger = false;
		if (target == null) return;
		Vector3 targetDir = target.transform.position - volvo.transform.position;

		Quaternion targetRotation = Quaternion.LookRotation(targetDir);

		
		// The extra Euler rotation lines up the arrow model's own axes with the look direction.
		targetRotation *= Quaternion.Euler(90f, 0, 180f);
		this.transform.rotation = targetRotation;
		
			
	}
	void OnTriggerEnter(Collider other){
		if (other.gameObject.tag == "Target") {
			is_trigger = true;
			if (target != null) Destroy(target.gameObject);
		}
			
	}
}
