/*
 * Latches isGotoGoal to true when a collider whose object is named "Tank Thread" enters this
 * trigger; nothing here clears it.
 */
using UnityEngine;

public class CheckGotoGoal : MonoBehaviour {

    [SerializeField]
    public bool isGotoGoal;


    private void OnTriggerEnter(Collider other) {
        
        if (other.gameObject.name == "Tank Thread")
        {
            isGotoGoal = true;
        }

    }
}
