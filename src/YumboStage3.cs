/*
 * At start, resets the excavator's animation to default and clears its isChangeSpeed flag.
 */
using UnityEngine;


public class YumboStage3 : MonoBehaviour
{
	Excavator excaScript;



	private void Start()
	{
		excaScript = GetComponent<Excavator>();

		excaScript.SetDefaultAnimation();
        excaScript.isChangeSpeed = false;
    }

}
