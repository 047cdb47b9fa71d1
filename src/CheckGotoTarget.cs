/*
 * Latches isGotoTarget when an object named Tank Thread enters; nothing here clears it.
 */
using UnityEngine;

public class CheckGotoTarget : MonoBehaviour
{
    public bool isGotoTarget;
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Tank Thread")
        {
            isGotoTarget = true;
        }
    }
}
