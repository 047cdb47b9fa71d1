/*
 * Sets isDigging on the BucketShaveSoil found on the object named bucketBody when this trigger
 * enters a Terrain-tagged collider, and clears it on any frame where the assigned
 * CheckTriggerWithTerrain reports no terrain contact.
 */
using UnityEngine;

public class ChangeIsDiggingWithTerrain : MonoBehaviour
{
  public CheckTriggerWithTerrain checkTriggerTerrainScript;
  BucketShaveSoil bucketShaveSoilScript;
  GameObject bucket;
  // Use this for initialization
  void Start ()
  {
    // The bucket is found by name, so without an object named bucketBody this GetComponent call
    // throws.
    bucket = GameObject.Find("bucketBody");
    bucketShaveSoilScript = bucket.GetComponent<BucketShaveSoil>();
  }
	
  // Update is called once per frame
  void Update () {
    if (!checkTriggerTerrainScript.isTriggerTerrain)
    {
      if (bucketShaveSoilScript.isDigging)
      {
        bucketShaveSoilScript.isDigging = false;
      }
    }
  }
  private void OnTriggerEnter(Collider other)
  {
    if (other.gameObject.CompareTag("Terrain"))
    {
      if (!bucketShaveSoilScript.isDigging)
      {
        bucketShaveSoilScript.isDigging = true;
      }
    }
  }
}
