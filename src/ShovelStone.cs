/*
 * A step condition that sends the machine to the stone area and succeeds once any stone comes
 * within 1 unit of the bucket. OnStart hides the truck, takes the bucket out of soil mode, turns
 * on SetColliderBucket's trigger switching and caches components. CheckSuccess clears canI while
 * the machine touches a stone and aims the arrow until the area is within 10 units. It then
 * latches isSuccess and swaps the guide text.
 */
using UnityEngine;

public class ShovelStone : NextStepCondition
	{
		#region Variables
		private const float MAX_DISTANCE_WITH_BUCKET = 1f;
		private bool isChangeText;
		private bool isSuccess;
		float dis;

		
		private GameObject volvo;
		private GameObject truck;
		private GameObject arrow;
		private GameObject stoneArea;
		private GameObject bucket;
		private GameObject[] stones;
		private Vector3 target;
		private Collider[] childCollider;

		private SetColliderBucket colliderBucketScript;
		private BucketShaveSoil bucketShaveSoil;
		private Excavator exScript;
		YumboColliderScript yumboColliderScript;
		#endregion
		
		public ShovelStone(GameObject _volvo,GameObject _truck,GameObject _arrow,GameObject _stoneArea,GameObject _bucket,GameObject[] _stones,Excavator _exScript)
		{
			volvo = _volvo;
			truck = _truck;
			arrow = _arrow;
			stoneArea = _stoneArea;
			stones = _stones;
			bucket = _bucket;
			exScript = _exScript;
		}
	
		public override bool CheckSuccess() {
			// canI is cleared while the machine touches a stone and restored otherwise, writing
			// only when the value changes.
			if(yumboColliderScript.isCollisonStone) {
				if(exScript.canI) {
					exScript.canI = false;
				}
			}
			else {
				if(!exScript.canI) {
					exScript.canI = true;
				}
			}
			
			if(Vector3.Magnitude(volvo.transform.position - stoneArea.transform.position) > 10f ) {
				if(!arrow.activeInHierarchy) {
					arrow.SetActive(true);
				}
				
				LookAtStoneArea();
			}
			else {
				// isSuccess stays true after the area is reached until OnStart runs again, so the
				// stone check can pass even after driving away.
				isSuccess = true;
				if(!isChangeText) {
					ChangeTextGuide();
				}
				
				arrow.SetActive(false);
			}
			// Both conditions are required: a stone near the bucket before the area has been
			// reached does not end the step.
			if(CheckShovel() && isSuccess) {
				

				return true;
			}
			else {
				return false;
			}
			
		}

		
		public override void OnStart()
		{
			colliderBucketScript = bucket.GetComponent<SetColliderBucket>();
			bucketShaveSoil = bucket.GetComponent<BucketShaveSoil>();


			truck.SetActive(false);
			isSuccess = false;
			bucketShaveSoil.changeIsBucketSoil(false);
			colliderBucketScript.isChangeTrigger = true;	
			isChangeText = false;
			TextManager.SetText(DynamicTextName.Guide, "stage1.go_to_stone");
			TextManager.SetText(DynamicTextName.InfoState, "stage1.infodetail.move_stone");
			target = stoneArea.transform.position;
			yumboColliderScript = volvo.GetComponent<YumboColliderScript>();
		}

		public override void OnComplete()
		{
			
		}
		
		#region My Function

		void LookAtStoneArea() {
			
			Vector3 targetDir = stoneArea.transform.position - volvo.transform.position;
			

			Quaternion targetRotation = Quaternion.LookRotation(targetDir);			
			
			targetRotation *= Quaternion.Euler(90f, 0f, 180f);
	        arrow.transform.rotation = targetRotation;
		}

		void ChangeTextGuide() {
			TextManager.SetText(DynamicTextName.Guide, "stage1.take_three_stones");
			TextManager.SetText(DynamicTextName.InfoState, "stage1.infodetail.take_three_stones");
			isChangeText = true;
		}

		bool CheckShovel() {
			foreach (GameObject stone in stones){
				dis = takeDistanceWithBucket(stone,bucket);
				// Distance is measured between transform origins, so any stone 0.8 units from the
				// bucket's pivot ends the step.
				if(dis < MAX_DISTANCE_WITH_BUCKET)
					return true;
			}
			return false;
		}

		
		
		float takeDistanceWithBucket(GameObject _object,GameObject _bucket) {
			return Vector3.Distance(_object.transform.position,_bucket.transform.position);
		}
		
        #endregion
	}
