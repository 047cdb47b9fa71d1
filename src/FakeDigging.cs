using UnityEngine;

public class FakeDigging : MonoBehaviour {
	MeshCollider collider;
	BoxCollider boxCollider;
	// Use this for initialization
	void Start () {
		collider = gameObject.GetComponent<MeshCollider>();
		boxCollider = gameObject.GetComponent<BoxCollider>();
	}
	
	/// <summary>
	/// First terrain contact turns both colliders into triggers; the next stay contact, now a trigger
	/// one, turns them solid again.
	/// </summary>
	void OnCollisionEnter(Collision collision) {
		if(collision.gameObject.tag == "Terrain") {
			collider.isTrigger = true;
			boxCollider.isTrigger = true;
		}
	}
	void OnTriggerStay(Collider collision) {
		if(collision.gameObject.tag == "Terrain") {
			collider.isTrigger = false;
			boxCollider.isTrigger = false;
		}
	}
}
