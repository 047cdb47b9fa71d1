/*
 * Keeps three flags for what is inside this trigger: Shovel-tagged, TankThread-tagged and
 * ForwardTankThread-named colliders. Each flag is set on enter and cleared on exit.
 * ChangeIsDownBucket lets other code overwrite the shovel flag directly.
 */
using UnityEngine;

public class CheckDownBucket : MonoBehaviour
{
    public bool isDownBucket, isGotoDown;
    [HideInInspector]
    public bool isBoolTankThread;
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag.Equals("Shovel"))
        {
            isDownBucket = true;
        }
        if (other.gameObject.tag.Equals("TankThread"))
        {
            isGotoDown = true;
        }
        // The name test is separate from the tag tests, so one object can set both isGotoDown and
        // isBoolTankThread.
        if (other.gameObject.name == "ForwardTankThread")
        {
            isBoolTankThread = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag.Equals("Shovel"))
        {
            isDownBucket = false;
        }
        if (other.gameObject.tag.Equals("TankThread"))
        {
            isGotoDown = false;
        }
        if (other.gameObject.name == "ForwardTankThread")
        {
            isBoolTankThread = false;
        }
    }
    public void ChangeIsDownBucket(bool _value)
    {
        isDownBucket = _value;
    }
}
