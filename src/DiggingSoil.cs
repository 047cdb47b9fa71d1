/*
 * A step condition that guides the machine to the digging area and succeeds when the bucket digs
 * inside it. OnStart caches the area and bucket components and puts the bucket into soil mode.
 * CheckSuccess, polled repeatedly, aims the arrow while the machine is over 10 units from the area
 * and swaps the guide text once it is close. A dig outside the area is reported to the stage
 * manager through isDiggingFail.
 */
using UnityEngine;

public class DiggingSoil : NextStepCondition
	{
		#region Variables
		private bool isChangeText;
		private bool isDigging;
		float _dis;

		private float time;		
		private GameObject volvo;
		private GameObject arrow;
		private GameObject diggingArea;
		private GameObject bucket;
		private Vector3 target;
		private Collider[] childCollider;
		private PhysicsDeformer deformerScript;
		private BucketShaveSoil bucketShaveSoil;
		private CheckDiggingArea checkDiggingScript;
		private Excavator exScript;
		private SetColliderBucket setColliderBucketScript;
		private Ver1Stage1Manager controlStage1;
		private Vector3 pointDinggint;
		#endregion
		
		public DiggingSoil(GameObject _volvo, GameObject _arrow, GameObject _diggingArea, GameObject _bucket,Excavator _exScript,Ver1Stage1Manager _controlStage1)
		{
			volvo = _volvo;
			bucket = _bucket;
			arrow = _arrow;
			exScript = _exScript;
			diggingArea = _diggingArea;
			controlStage1 = _controlStage1;
		}

		/// <summary>
		/// Must run before CheckSuccess, which reads the bucketShaveSoil and checkDiggingScript
		/// references that CacheObjects fills here.
		/// </summary>
		public override void OnStart()
		{
			CacheObjects();

			bucketShaveSoil.changeIsBucketSoil(true);
			bucketShaveSoil.ChangeShavelAngle(-0.1f);

			TextManager.SetText(DynamicTextName.Guide, "stage1.go_forward");
			TextManager.SetText(DynamicTextName.InfoState, "stage1.infodetail.pour_soil_10_times");
			target = diggingArea.transform.position;
		}

		public override bool CheckSuccess() {
			if(Vector3.Magnitude(volvo.transform.position - target) > 10f ) {
				if(!arrow.activeInHierarchy) {
					arrow.SetActive(true);
				}
				LookAtDiggingArea();
			}
			else {
				if(!isChangeText) {
					ChangeTextGuide();
				}
				
				arrow.SetActive(false);
			}
			// A dig inside the area ends the step; a dig elsewhere raises isDiggingFail, and any
			// call without digging lowers it again, so the flag holds only while a stray dig
			// lasts.
			if(bucketShaveSoil.isDigging) {
				if(checkDiggingScript.isDiggingArea) {
					return true;
				}
				else {
					controlStage1.isDiggingFail = true;
				}
			}
			else {
				controlStage1.isDiggingFail = false;
			}
			return false;
		}
		public override void OnComplete()
		{
			
		}

		#region My Function
		
		void LookAtDiggingArea() {
			Vector3 targetDir = target - volvo.transform.position;

			Quaternion targetRotation = Quaternion.LookRotation(targetDir);

			
			// Multiplying on the right adds a further 90° X and 180° Z turn in the arrow's local
			// frame, after LookRotation has pointed its forward axis at the area.
			targetRotation *= Quaternion.Euler(90f, 0f, 180f);
	        arrow.transform.rotation = targetRotation;
		}
		void ChangeTextGuide() {
				
				TextManager.SetText(DynamicTextName.Guide, "stage1.pour_soil_10_times");
				TextManager.SetText(DynamicTextName.InfoState, "stage1.infodetail.pour_soil_10_times");
				isChangeText = true;
		}

		void changeLine001Trigger(bool _value) {
			childCollider = bucket.GetComponentsInChildren<BoxCollider>();
			foreach (Collider item in childCollider) {
				item.isTrigger = _value;
			}
			childCollider = bucket.GetComponentsInChildren<MeshCollider>();
			foreach (Collider item in childCollider) {
				item.isTrigger = _value;
			}
		}

		void CacheObjects() {
			checkDiggingScript = diggingArea.GetComponent<CheckDiggingArea>();
			bucketShaveSoil = bucket.GetComponent<BucketShaveSoil>();
			setColliderBucketScript = bucket.GetComponent<SetColliderBucket>();
		}
		#endregion
	}
