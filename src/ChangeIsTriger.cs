using UnityEngine;

/// <summary>
/// Turns this object's box and mesh colliders into triggers while it touches terrain, so it can
/// pass through.
/// </summary>
public class ChangeIsTriger : MonoBehaviour
{
    Collider boxCollider, meshCollider;
    // Use this for initialization
    void Start()
    {
        meshCollider = GetComponent<MeshCollider>();
        boxCollider = GetComponent<BoxCollider>();
    }

    /// <summary>
    /// Runs each frame of contact. It only changes colliders for objects tagged "Terrain".
    /// </summary>
    void OnCollisionStay(Collision collision)
    {
        Debug.Log("Va cham: " + collision.gameObject.name);
        if (collision.gameObject.tag == "Terrain")
        {
            if (boxCollider != null)
                boxCollider.isTrigger = true;
            if (meshCollider != null)
                meshCollider.isTrigger = true;
        }

    }
    /// <summary>
    /// Restores solid colliders once terrain contact ends. After a collider becomes a trigger,
    /// further contact reports as trigger events rather than collision exits.
    /// </summary>
    void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.tag == "Terrain")
        {
            if (boxCollider != null)
                boxCollider.isTrigger = false;
            if (meshCollider != null)
                meshCollider.isTrigger = false;
        }
    }
    /// <summary>
    /// After a collider becomes a trigger, further contact reports as trigger events, so the end
    /// of terrain contact arrives here and restores solid colliders.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Terrain")
        {
            if (boxCollider != null)
                boxCollider.isTrigger = false;
            if (meshCollider != null)
                meshCollider.isTrigger = false;
        }
    }

}
