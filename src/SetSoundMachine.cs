/*
 * Loops the idle clip while the Excavator on volvo works; after more than 5 seconds idle it stops
 * the loop and plays the off sound once, and restarts the loop when work resumes.
 */
using UnityEngine;

public class SetSoundMachine : MonoBehaviour {

	AudioSource source;
	public AudioClip idleSound;
	public AudioClip offmachineSound;
	public GameObject volvo;
	Excavator exScript;
	private float timeOffWork = 0f;
	private bool isOffWork = false;

	void Start () {
		exScript = volvo.GetComponent<Excavator>();
		source = GetComponent<AudioSource>();
		source.clip = idleSound;
		source.loop = true;
		source.Play();
	}


	void Update () {
		
		if(!exScript.IsYumboWorking()){
			timeOffWork = timeOffWork + Time.deltaTime;
		}else{
			timeOffWork = 0f;
			if(isOffWork){
				isOffWork = false;
				source.clip = idleSound;
				source.loop = true;
				source.Play();
			}
		}

		// isOffWork keeps this from repeating while the timer keeps growing.
		if(timeOffWork > 5f && !isOffWork){
			isOffWork = true;
			source.Stop();
			source.PlayOneShot(offmachineSound);
		}
	}
}
