/*
 * Tracks whether a "Shovel"-tagged collider is inside this trigger: entry sets isColliderShovel
 * and exit clears it, so if two shovel colliders are inside, leaving one clears the flag.
 */
using UnityEngine;

// check worker collider the shovel when yumbo move
public class WorkerCollider : MonoBehaviour {

    public bool isColliderShovel;

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Shovel")
        {
            isColliderShovel = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.gameObject.tag == "Shovel")
        {
            isColliderShovel = false;
        }
    }
}
