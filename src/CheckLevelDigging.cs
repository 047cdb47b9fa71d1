/*
 * Trigger placed on the bucket at one dig depth. Its level setting picks which digLevel flag of
 * the BucketShaveSoil on the object named bucketBody it sets while inside a Terrain-tagged
 * collider and clears on exit.
 */
using UnityEngine;

public class CheckLevelDigging : MonoBehaviour {
    public BucketShaveSoil bucketScript;
    public LevelDigging level;

	// Use this for initialization
	void Awake () {
        bucketScript = GameObject.Find("bucketBody").GetComponent<BucketShaveSoil>();
	}
	
	void OnTriggerStay (Collider other) {

        if (other.transform.CompareTag("Terrain"))
        {
            switch (level)
            {
                case LevelDigging.Level1: bucketScript.digLevel1 = true; break;
                case LevelDigging.Level2: bucketScript.digLevel2 = true; break;
                case LevelDigging.Level3: bucketScript.digLevel3 = true; break;
            }
        }
	}

    void OnTriggerExit (Collider other)
    {
        if (other.transform.CompareTag("Terrain"))
        {
            switch (level)
            {
                case LevelDigging.Level1: bucketScript.digLevel1 = false; break;
                case LevelDigging.Level2: bucketScript.digLevel2 = false; break;
                case LevelDigging.Level3: bucketScript.digLevel3 = false; break;
            }
        }
    }
}
