/*
 * When a grapple hand or the truck trigger enters this trigger, it detaches the parent object and
 * gives it a damped Rigidbody. It then enables the parent's GrappleCollision, reparents the object
 * under that component's objMaterial and deactivates this trigger, so this runs once.
 */
using UnityEngine;

public class CheckBoughCollision : MonoBehaviour
{
	GrappleCollision grappleCollision;
    
    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "grapple1" || other.gameObject.tag == "grapple2" || other.gameObject.tag == "grapple3" || other.gameObject.tag == "TruckTrigger")
		{
			GameObject targetObj = transform.parent.gameObject;

			if(targetObj.transform.parent != null)
			{
				targetObj.transform.parent = null;

				Rigidbody targetRB = targetObj.AddComponent<Rigidbody>();
				targetRB.angularDrag = 5.0f;
				targetRB.drag = 1.0f;
 
				grappleCollision = targetObj.GetComponent<GrappleCollision>();
				grappleCollision.enabled = true;

				targetObj.transform.SetParent(grappleCollision.objMaterial);

				gameObject.SetActive(false);
			}
		}
    }
}
