/*
 * Marks the assigned drum's script complete whenever a collider tagged Shovel enters this trigger.
 */
using UnityEngine;


public class Step2CollisionShovel : MonoBehaviour
{
	public GameObject drum;

	DrumControl drumScript;



	private void Start()
	{
		drumScript = drum.GetComponent<DrumControl>();
	}

    private void OnTriggerEnter(Collider other)
    {
		if ( other.gameObject.tag == "Shovel")
			drumScript.isComplete = true;
	}


}
