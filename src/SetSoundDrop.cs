/*
 * Plays this object's sound once each time all grapple hands stop touching it after at least one
 * had touched.
 */
using UnityEngine;

public class SetSoundDrop : MonoBehaviour
{
	AudioSource source;
	bool isSetSound;
	GrappleCollision grappleScript;



	void Start()
	{
		source = GetComponent<AudioSource>();

		grappleScript = GetComponent<GrappleCollision>();
	}

	void Update()
	{
		if(grappleScript.hand1Collision || grappleScript.hand2Collision || grappleScript.hand3Collision)
			isSetSound = true;

		if(!grappleScript.hand1Collision && !grappleScript.hand2Collision && !grappleScript.hand3Collision && isSetSound)
		{
			SetSound();
			isSetSound = false;
		}
	}


	void SetSound()
	{
		if(source)
			source.Play();
	}

}
