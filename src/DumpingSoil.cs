/*
 * A step condition for tipping a bucket of soil into the truck. OnStart shows the truck and caches
 * the excavator, truck and bucket components. CheckSuccess aims the arrow at the truck beyond 15
 * units and grows the truck's soil model on calls when the bucket's centre is inside the dumper
 * volume and the bucket may drop soil. It then waits 3 seconds, counts one success, and shows the
 * completion dialog for 3 more seconds before returning true. OnComplete stops the soil effect and
 * returns the shared count to 0 once it equals MAX_DUMPING_SOIL.
 */
using UnityEngine;

public class DumpingSoil : NextStepCondition
	{
		#region Variables

		private int MAX_DUMPING_SOIL;
		private float timeShowSuccess;
		private float successTime;
		private float alertTime;
		private bool isSuccessTime;
		private bool isPlusNumberSuccess;
		GameObject volvo;	
		GameObject truck;	
		GameObject arrow;	
		GameObject truckSoil;	
		GameObject DumperColliderGO;	
		GameObject bucket;		
		Collider dumperCollider;
		Collider bucketCollider;
		private Vector3 bucketCenter;
		private Excavator ex;
		private TruckControl truckControl;
		private BucketShaveSoil bucketScript;
		private Ver1Stage1Manager controlStage1;
		#endregion
		
		public DumpingSoil(GameObject _volvo,GameObject _truck,GameObject _arrow,GameObject _truckSoil, GameObject _DumperColliderGO,GameObject _bucket,int _MAX_DUMPING_SOIL,Ver1Stage1Manager _control)
		{
			volvo = _volvo;
			arrow = _arrow;
			truck = _truck;
			truckSoil = _truckSoil;
			DumperColliderGO = _DumperColliderGO;
			bucket = _bucket;
			MAX_DUMPING_SOIL = _MAX_DUMPING_SOIL;
			controlStage1 = _control;
		}

		public override void OnStart()
		{
			TextManager.SetText(DynamicTextName.Guide, "stage1.dumping_soil");
			TextManager.SetText(DynamicTextName.InfoState, "stage1.infodetail.dumping_soil");
			ex = volvo.GetComponent<Excavator>();
			dumperCollider = DumperColliderGO.GetComponent<Collider>();
			bucketCollider = bucket.GetComponent<Collider>();
			truckControl = truck.GetComponent<TruckControl>();
			bucketScript = bucket.GetComponent<BucketShaveSoil>();
			truck.SetActive(true);

			isSuccessTime = false;
		}

		
		public override bool CheckSuccess() {
			if(Vector3.Magnitude(volvo.transform.position - truck.transform.position) > 15f ) {
				if(!arrow.activeInHierarchy) {
					arrow.SetActive(true);
				}
				LookAtTruck();
			}
			else {				
				arrow.SetActive(false);
			}

			// successTime starts at the first call where soil falls and keeps counting whether or
			// not the bucket stays over the truck; the 3-second waits assume CheckSuccess runs
			// once per frame.
			if(isSuccessTime) {
				successTime += Time.deltaTime;
			}
			checkFallSoil();
			
			if(successTime > 3f) {
				// The latch keeps the shared counter from rising again on each later call while
				// the dialog is shown.
				if(!isPlusNumberSuccess) {
					controlStage1.numberSuccessStep++;
					isPlusNumberSuccess = true;
				}
				
				ShowCompleteStepDialog();
				timeShowSuccess += Time.deltaTime;
				if(timeShowSuccess > 3f) {
					GUIManager.HideGUI(GUIName.CompleteStepDialog);
					return true;
				}
				else {
					return false;
				}
				
			}
			else {
				return false;
			}
		}

		void ShowCompleteStepDialog() {
			TextManager.SetText(DynamicTextName.NumberStepComplete, controlStage1.numberSuccessStep.ToString());
			TextManager.SetText(DynamicTextName.NumbertimeRemain, (MAX_DUMPING_SOIL-controlStage1.numberSuccessStep).ToString());
			GUIManager.ShowGUI(GUIName.CompleteStepDialog);
		}

		public override void OnComplete()
		{
			
			truckControl.ActiveTruckSoilEffect(false);
			if(controlStage1.numberSuccessStep == MAX_DUMPING_SOIL) {
				controlStage1.numberSuccessStep = 0;
			}

		}

		#region My Function
		
		void LookAtTruck() {
			Vector3 targetDir = truck.transform.position - volvo.transform.position;
			Quaternion targetRotation = Quaternion.LookRotation(targetDir);

			targetRotation *= Quaternion.Euler(90f, 0f, 180f);
	        arrow.transform.rotation = targetRotation;
		}

		void checkFallSoil() {
			bucketCenter = bucketCollider.bounds.center;
			
			if (dumperCollider.bounds.Contains(bucketCenter) && bucketScript.isCanFallSoil) {
				
				// The scale rises by this step on every call where the condition holds, not once
				// per dump; with MAX_DUMPING_SOIL at 10, each such call adds 0.016 to the Y scale.
				float heightSoilStep = 0.16f/MAX_DUMPING_SOIL; 
				truckSoil.SetActive(true);
				truckSoil.transform.localScale += new Vector3(0f,heightSoilStep,0f);
				truckControl.ActiveTruckSoilEffect(true);
				isSuccessTime = true;
			}
		}
        #endregion
	}
