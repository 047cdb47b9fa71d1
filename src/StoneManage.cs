/*
 * Sets isDrop while the stone touches terrain, by collision or trigger, and damps its Rigidbody
 * heavily on terrain so it settles. Contact with layer 13 raises angular drag, and leaving that
 * layer sets both drags to 0.1.
 */
using UnityEngine;


public class StoneManage : MonoBehaviour
{
	public bool isDrop;
	Rigidbody rig;


	public StoneManage() {}

	void Start()
	{
		rig = GetComponent<Rigidbody>();
	}

    private void OnCollisionEnter(Collision collision)
    {
		if(collision.gameObject.CompareTag("Terrain"))
			isDrop = true;
    }

    private void OnCollisionStay(Collision collision)
    {
        if(collision.gameObject.layer == 13)
		{
			rig.angularDrag = 50.0f;
		}

		// The drags of 20 stay after leaving terrain unless the stone then leaves a layer 13
		// object.
		if(collision.gameObject.CompareTag("Terrain"))
		{
			isDrop = true;

			rig.angularDrag = 20.0f;
			rig.drag = 20.0f;
		}
    }

    private void OnCollisionExit(Collision collision)
    {
        if(collision.gameObject.layer == 13)
		{
			rig.angularDrag = 0.1f;
			rig.drag = 0.1f;
		}

		if(collision.gameObject.CompareTag("Terrain"))
			isDrop = false;
	}

    private void OnTriggerEnter(Collider other)
    {
		if(other.gameObject.CompareTag("Terrain"))
			isDrop = true;
	}

    private void OnTriggerExit(Collider other)
    {
		if(other.gameObject.CompareTag("Terrain"))
			isDrop = false;
	}
}
