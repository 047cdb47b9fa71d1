/*
 * Tracks what a drum touches and exposes it as public flags for a stage-three manager. Trigger
 * enter, stay and exit set and clear the area, stop-point and spawn flags, and solid collisions
 * with cones and bars are counted. Nearness to a cone bar is written straight into
 * stage3Manager.isNearBar, and Update turns the record of last-road pieces into isPassLastRoad.
 */
using System.Collections.Generic;
using UnityEngine;

public class DrumControl : MonoBehaviour{
    public Ver1Stage3Manager stage3Manager;
    [HideInInspector]
    public bool isComplete;
    [HideInInspector]
    public bool isDownDrum;
    [HideInInspector]
    public bool isInGoArea;
    [HideInInspector]
    public bool isStopPointStep1;
    [HideInInspector]
    public bool isPassLastRoad;
    [HideInInspector]
    public bool isResetDrum;
    [HideInInspector]
    public int numberDrumCollision;
    [HideInInspector]
    public int numberCollisionBar;
    public GameObject checkDrumRoadArea;
    List<string> listlastDrumRoad = new List<string>();
    private int numberLastRoadPart;
    // Use this for initialization
    void Start(){
        // The child count under checkDrumRoadArea is how many distinct LastRoadDrum names must be
        // entered; names are matched, not objects, so pieces sharing a name count once.
        numberLastRoadPart = checkDrumRoadArea.transform.childCount;
    }

    // Update is called once per frame
    void Update(){
        // While isResetDrum stays set the record is emptied every frame; isPassLastRoad itself is
        // not lowered here.
        if(isResetDrum)
        {
            listlastDrumRoad.Clear();
        }
        // Example: with 4 children, entering pieces named A, B, A, C, D leaves 4 names and sets
        // the flag.
        if(listlastDrumRoad.Count == numberLastRoadPart)
        {
            isPassLastRoad = true;
        }
    }

    void OnTriggerEnter(Collider other){
    	if (other.gameObject.tag == "Target") {
    		isComplete = true;
    	}
        if(other.gameObject.tag == "Respawn")
        {
            isDownDrum = true;
        }
        if(other.gameObject.tag == "CheckConeBar")
        {
            stage3Manager.isNearBar = true;
        }
        if(other.gameObject.tag=="LastRoadDrum")
        {
            string roadNumberName = other.gameObject.name;
            if (!listlastDrumRoad.Contains(roadNumberName))
            {
                listlastDrumRoad.Add(roadNumberName);
            }
            
        }
    }
    void OnTriggerStay(Collider other){
        if(other.gameObject.tag =="RoadDrum" || other.gameObject.tag == "LastRoadDrum")
        {
            isInGoArea = true;
        }
        if(other.gameObject.tag=="Ver1Stage3Step1StopPoint")
        {
            isStopPointStep1 = true;
        }
    }
    void OnTriggerExit(Collider other){
        if(other.gameObject.tag =="RoadDrum" || other.gameObject.tag == "LastRoadDrum")
        {
            isInGoArea = false;
        }
        if(other.gameObject.tag == "Respawn")
        {
            isDownDrum = false;
        }
        if(other.gameObject.tag == "CheckConeBar")
        {
            stage3Manager.isNearBar = false;
        }
        if(other.gameObject.tag == "Ver1Stage3Step1StopPoint")
        {
            isStopPointStep1 = false;
        }
    }
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Traffic Cone")
        {
            // Counts every new contact, so one cone struck twice adds 2.
            numberDrumCollision++;
        }
        if (collision.gameObject.tag == "Bar")
        {
            numberCollisionBar++;
        }
    }
}
