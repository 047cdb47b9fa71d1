/*
 * Tracks what the object's colliders touch, by tag, and turns it into public flags and counters,
 * truck alerts, sounds through SoundPriority and the Excavator's canWorking and isCollison values.
 * Physics callbacks set and clear the flags; Update then acts on them in a fixed order:
 * InsidePlaneTruck zone check, truck alert, dump count, copying the truck flag to the Excavator,
 * and re-arming the collision counter. The dump count is saved under the PlayerPrefs key YumboDump
 * and loaded at Start.
 */
using System.Collections.Generic;
using MAVD.Interface;
using UnityEngine;

public class YumboColliderScript:MonoBehaviour
{

    [HideInInspector]public bool isTriggerTruck;
    [HideInInspector] public bool isTriggerTarget;
    [HideInInspector] public bool isEnableAlert;
    [HideInInspector] public bool isCollisonTerrain;
    [HideInInspector] public bool isColliderInstructor;
    [HideInInspector] public bool isCollisonStone;
    [HideInInspector] public bool isInsidePlaneTruck;


    /// <summary>
    /// Collisions counted through PlusTotalCollision, so hits less than a second apart count once.
    /// </summary>
    [HideInInspector] public int totalCollision;
    [HideInInspector] public int totalDump;
    [HideInInspector] public int totalCollisionWorker;
    [HideInInspector] public int totalDrop;


    
    private Excavator exScript;
    private List<string> listCan = new List<string>();
    /// <summary>
    /// Never cleared, so a dump is counted at most once per lifetime of this component.
    /// </summary>
    private bool wasCalculateDump = false;
    bool changeAlertTime;
	bool isTriggerSound;
	bool isJustPlus = false;
	bool wasInsidePlaneTruck = false;
	float plusTime = 0.0f;
  
	void Start () {
		exScript = gameObject.GetComponent<Excavator>();

        // A stored 0 is skipped, which leaves the default of 0 anyway.
        if (PlayerPrefs.HasKey("YumboDump") && PlayerPrefs.GetInt("YumboDump") != 0)
        {
            totalDump = PlayerPrefs.GetInt("YumboDump");
        }
    }


    void Update()
    {

		// While in the InsidePlaneTruck zone, work is allowed only when exScript.k holds and the
		// alert is reshown every frame; wasInsidePlaneTruck lets the exit branch restore
		// canWorking and hide the dialog just once.
		if(isInsidePlaneTruck){
			if(exScript.k){
				exScript.canWorking = true;
			}else{
				exScript.canWorking = false;
			}
			wasInsidePlaneTruck = true;
			TextManager.SetText(DynamicTextName.Alert, "alert.collisiontruckplane");
			GUIManager.ShowGUI(GUIName.AlertDialog);
		}else{
			if(wasInsidePlaneTruck){
				exScript.canWorking = true;
				wasInsidePlaneTruck = false;
				GUIManager.HideGUI(GUIName.AlertDialog);
			}
		}
		

		

        CheckTriggerTruck();
        CalculateYumboFalling();
		this.exScript.isCollison = isTriggerTruck;
		ResetPlusTime();

		// 玩家离开车辆范围后解除触发音效条件
		if(!isTriggerTruck){
			isTriggerSound = false;
		}
	}

	private void AddListCan(string _value){
		int _isAdd = 0;
		foreach(string strTemp in listCan) //遍历list
		{
			if(strTemp == _value){ //检查等同
				_isAdd = 1;
				break;
			}
		}
		if(_isAdd == 0){
			listCan.Add(_value);
		}
	}
    

	/// <summary>
	/// Debounce: the first hit counts and sets isJustPlus, which ResetPlusTime clears once over a
	/// second of frames has passed; e.g. hits at 0 s and 0.5 s add 1, a hit at 1.2 s adds another.
	/// </summary>
	void PlusTotalCollision(){
		if(!isJustPlus){
			totalCollision++;
			isJustPlus = true;
		}
	}

	void ResetPlusTime(){
		if(isJustPlus){
			plusTime = plusTime + Time.deltaTime;
			if(plusTime > 1f){
				isJustPlus = false;
				plusTime = 0f;
			}
		}	
	}

	//进入正方体
	private void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag == "Target"){
			isTriggerTarget = true;
		}
		if(other.gameObject.CompareTag("TruckTrigger")){
			PlusTotalCollision();
			exScript.SoundPriority(5, 7);
		}

        if (other.gameObject.tag == "Worker")
        {
            HumanManage humanManage = other.gameObject.GetComponent<HumanManage>();
            if (humanManage)
            {
                // A worker already falling is not counted again; totalCollisionWorker rises for
                // each new one even when the shared counter is inside its debounce window.
                if (!humanManage.isFalling)
                {
                    totalCollisionWorker++;
						PlusTotalCollision();
                }
                humanManage.isFalling = true;
            }

            IHumanNav npcManage = other.gameObject.GetComponent<IHumanNav>();
            if (npcManage != null)
            {
                npcManage.Falling();
            }
        }

        if (other.gameObject.tag == "Instructor"){
        	isColliderInstructor = true;
        }

		if(other.gameObject.tag == "Stone"){
        	isCollisonStone = true;
        }
	}

	//离开正方体
	private void OnTriggerExit(Collider other)
	{
		if(other.gameObject.CompareTag("TruckTrigger")){
			isTriggerTruck = false;
		}

		if(other.gameObject.CompareTag("InsidePlaneTruck")){
			isInsidePlaneTruck = false;
		}

		if(other.gameObject.tag == "Stone"){
        	isCollisonStone = false;
        }
		if (other.gameObject.CompareTag("Terrain")){
        	isCollisonTerrain = false;
        }
			
	}

	private void OnTriggerStay(Collider other)
	{
		if (other.gameObject.CompareTag("Terrain")){
        	isCollisonTerrain = true;
        }
		// Set on every stay so the flag follows the contact; the sound plays once until Update
		// sees no truck contact and re-arms it.
		if(other.gameObject.CompareTag("TruckTrigger")){
			isTriggerTruck = true;
			if(!isTriggerSound){
				exScript.SoundPriority(1, 7);
				isTriggerSound = true;
			}
			
		}
		if(other.gameObject.CompareTag("InsidePlaneTruck")){
			isInsidePlaneTruck = true;
		}
	}

	private void OnCollisionEnter(Collision collision){
        if (collision.gameObject.tag == "Traffic Cone")
        {
            PlusTotalCollision();
        }

		if(collision.gameObject.CompareTag("TruckTrigger")){
				isTriggerTruck = true;
				PlusTotalCollision();
				exScript.SoundPriority(5, 7);

		}
		if(collision.gameObject.tag == "Stone"){
			isCollisonStone = true;
		}
	}

	private void OnCollisionExit(Collision collision){
		if(collision.gameObject.CompareTag("TruckTrigger")){
			isTriggerTruck = false;
		}
		if(collision.gameObject.tag == "Stone"){
			isCollisonStone = false;
		}
	}

	void CalculateYumboFalling()
    {
        // Written to PlayerPrefs at once, which Start reads back.
        bool isFalling = exScript.IsYumboFalling();
        if (isFalling && !wasCalculateDump)
        {
            totalDump++;
            PlayerPrefs.SetInt("YumboDump", totalDump);
            wasCalculateDump = true;
        }
    }

	public void CheckTriggerTruck(){
		// Opens the truck alert only if the dialog is not already shown; isEnableAlert marks it as
		// this script's, so the hide branch closes only a dialog it opened.
		if(isTriggerTruck && !GUIManager.IsGUIActive(GUIName.AlertDialog)){
			TextManager.SetText(DynamicTextName.Alert, "message.detect_collision_truck");
			GUIManager.ShowGUI(GUIName.AlertDialog);
			if(!changeAlertTime){
				changeAlertTime = true;
			}
			isEnableAlert = true;
		}else if(!isTriggerTruck && GUIManager.IsGUIActive(GUIName.AlertDialog) && isEnableAlert){
			TextManager.SetText(DynamicTextName.Alert, "null");
			GUIManager.HideGUI(GUIName.AlertDialog);
			isEnableAlert = false;
		}
	}
}
