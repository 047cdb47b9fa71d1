/*
 * While the instructor is stopped and a Worker-tagged collider stays inside this trigger, plays a
 * hand-signal animation chosen by this object's name and turns the instructor toward Yumbo. When
 * the worker leaves, the instructor returns to idle.
 */
using UnityEngine;

public class CheckSignalWorker : MonoBehaviour
{
    public GameObject Yumbo;
    public GameObject instructor;

    private InstructorManager instructorScript;

    // Use this for initialization
    void Start () {
        instructorScript = instructor.GetComponent<InstructorManager>();
    }
	
	void OnTriggerStay (Collider other) {

        // isStop is checked only while the worker stays inside; exit idles the instructor
        // regardless of it.
        if (instructorScript.isStop && other.gameObject.tag == "Worker")
        {
            if (gameObject.name == "signalUpHandCollider")
            {
                instructorScript.ActiveAnimation("IsUpHand");
                instructorScript.LookAtTarget(Yumbo.transform.position);
            }
            else if (gameObject.name == "signalWaveHandCollider")
            {
                instructorScript.ActiveAnimation("IsWaveHand");
                instructorScript.LookAtTarget(Yumbo.transform.position);
            }
        }
    }

    void OnTriggerExit (Collider other)
    {
        if (other.gameObject.tag == "Worker")
        {
            if (gameObject.name == "signalUpHandCollider")
            {
                // Both named colliders idle the instructor the same way; colliders with any other
                // name do nothing.
                instructorScript.ActiveIdleAnimation();
            }
            else if (gameObject.name == "signalWaveHandCollider")
            {
                instructorScript.ActiveIdleAnimation();
            }
        }
    }
}
