/*
 * Switches the bucket's child box colliders and the fence colliders in opposite directions,
 * following the bucket's digging state, while isChangeTrigger is set.
 */
using UnityEngine;

public class SetColliderBucket : MonoBehaviour {
	#region Variables
	public bool isChangeTrigger;
	private bool changeTrue;
	private bool changeFalse;
	BoxCollider[] boxChildCollider;
	BoxCollider[] fenceColliders;
	BucketShaveSoil bucketScript;
	GameObject fences;
	#endregion

	void Awake () {
		bucketScript = GetComponent<BucketShaveSoil>();
		boxChildCollider = GetComponentsInChildren<BoxCollider>();
		fences = GameObject.Find("Fences");
		if(fences) {
			fenceColliders = fences.GetComponentsInChildren<BoxCollider>();
		}
	}	
	void Update () {
		if(isChangeTrigger) {
			if(bucketScript.isDigging) {
				if(bucketScript.CanDiging()) {
					setChildCollider(true);
				}
				
			}
			else {
				setChildCollider(false);
			}
				
		} 
	}
	public void setChildCollider(bool value) {
		// changeTrue and changeFalse record the last value applied, so repeats are skipped; both
		// start false, so the first call always applies. A missing Fences object leaves
		// fenceColliders null, and changeCollider then skips it.
		if(value && changeTrue ||  !value && changeFalse)	{
			return;
		}
		if(value) {
			changeTrue = true;
			changeFalse = false;
		}
		if(!value) {
			changeTrue = false;
			changeFalse = true;
		}
		changeCollider(boxChildCollider,value);	
		changeCollider(fenceColliders,!value);
	}
	private void changeCollider(BoxCollider[] colliders,bool _value) {
		if(colliders != null) {
			foreach (BoxCollider item in colliders)
			{
				item.isTrigger = _value;	
			}
		}
	}
}
