/*
 * Sits on each grapple finger and reports collisions with objects tagged ObjectGrappleStage4 to
 * the parent CheckGrappleAction. It registers the object by name and sets the touch flag picked by
 * this finger's own tag.
 */
using UnityEngine;

public class CheckGrappleHand : MonoBehaviour
{
    public CheckGrappleAction checkGrappleScript;
    /// <summary>
    /// This field hides Component.tag. It caches this object's tag at Start for the switches; any
    /// tag other than grapple1 to grapple3 still adds the object but sets no flag.
    /// </summary>
    private string tag;

    // Use this for initialization
    void Start()
    {
        tag = gameObject.tag;
        checkGrappleScript = GetComponentInParent<CheckGrappleAction>();
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("ObjectGrappleStage4"))
        {
            checkGrappleScript.AddObject(collision.gameObject.name);
            switch (tag)
            {
                case "grapple1": checkGrappleScript.isTouchGrapple1 = true; break;
                case "grapple2": checkGrappleScript.isTouchGrapple2 = true; break;
                case "grapple3": checkGrappleScript.isTouchGrapple3 = true; break;
            }
        }
    }

    /// <summary>
    /// Repeats Enter's work on each physics step, which puts back a name that another finger's exit
    /// removed while this finger still touches.
    /// </summary>
    void OnCollisionStay(Collision collision)
    {
        if (collision.gameObject.CompareTag("ObjectGrappleStage4"))
        {
            checkGrappleScript.AddObject(collision.gameObject.name);
            switch (tag)
            {
                case "grapple1": checkGrappleScript.isTouchGrapple1 = true; break;
                case "grapple2": checkGrappleScript.isTouchGrapple2 = true; break;
                case "grapple3": checkGrappleScript.isTouchGrapple3 = true; break;
            }
        }
    }

    /// <summary>
    /// Exit clears only this finger's flag, but it removes the object's name for all fingers.
    /// </summary>
    void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.CompareTag("ObjectGrappleStage4"))
        {
            checkGrappleScript.RemoveObject(collision.gameObject.name);
            switch (tag)
            {
                case "grapple1": checkGrappleScript.isTouchGrapple1 = false; break;
                case "grapple2": checkGrappleScript.isTouchGrapple2 = false; break;
                case "grapple3": checkGrappleScript.isTouchGrapple3 = false; break;
            }
        }
    }
}
