/*
 * Latches isGotoGoal1 when an object named Tank Thread enters; nothing here clears it.
 */
using UnityEngine;

public class CheckGotoGoal1 : MonoBehaviour
{
    public bool isGotoGoal1;
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Tank Thread")
        {
            isGotoGoal1 = true;
        }
    }
}
