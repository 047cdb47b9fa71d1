using UnityEngine;

/// <summary>
/// Each frame, tells the bucket whether the bucket collider's center is inside the dumper collider.
/// </summary>
public class ShovelCollision : MonoBehaviour {
  public BucketShaveSoil bucketScript;
  public GameObject DumperColliderGO;
  bool insiteDumperCollider;
  bool shovelStatus;
  Collider DumperCollider;
  Collider bucketColider;
  Vector3 bucketCenter;
  // Use this for initialization
  void Start () {
    DumperColliderGO = GameObject.Find("DumperCollider");
    shovelStatus = false;
    insiteDumperCollider = false;
  }
  
  // Update is called once per frame
  void Update () {
    // Uses the result from the previous frame, so the dumper check trails the real position by one
    // frame.
    if (insiteDumperCollider) {
      bucketScript.ChangeIsInsideDumper(true);

    }
    else {
      bucketScript.ChangeIsInsideDumper(false);
    }
    shovelStatus = false;
    // The components are fetched again every frame. If "DumperCollider" was not found in Start,
    // this throws.
    DumperCollider = DumperColliderGO.GetComponent<Collider>();
    bucketColider = GetComponent<Collider>();
    bucketCenter = bucketColider.bounds.center;
    insiteDumperCollider = DumperCollider.bounds.Contains(bucketCenter);
  }

}
