/*
 * Plays a character's DOTween path from the start. Once isFalling is set, it screams once, stops
 * look-at and the path, and plays the fall animation. It hides the object after more than 3
 * seconds of falling.
 */
using UnityEngine;
using DG.Tweening;


public class HumanManage : MonoBehaviour
{
	public AudioClip scream;

	AudioSource source;
	DOTweenPath dOTween;
	InvertLookat invertLookAtScript;
	Animator animator;

	float localTime;

	[HideInInspector] public bool isFalling, isScream;



	private void Start()
	{
		source = GetComponent<AudioSource>();
		animator = GetComponent<Animator>();
		dOTween = GetComponent<DOTweenPath>();
		invertLookAtScript = GetComponent<InvertLookat>();

		dOTween.DOPlay();
    }

    private void Update()
    {
        if(isFalling)
		{

			if(!isScream)
			{
				SetSoundHuman(scream);
				isScream = true;
			}

			if(invertLookAtScript != null)
				invertLookAtScript.isCanLookat = false;
            
			dOTween.DOPause();

			animator.SetBool("isFall", true);

			localTime += Time.deltaTime;
		}


		if(localTime > 3.0f)
			gameObject.SetActive(false);
	}

	/// <summary>
	/// With a different clip it stops the source and plays the new one; with the same clip it
	/// replays only if nothing is playing.
	/// </summary>
	void SetSoundHuman(AudioClip clip)
	{
		if(source.clip != clip)
		{
			source.Stop();
			source.clip = clip;
			source.PlayOneShot(clip);
		}
		else if(!source.isPlaying)
		{
			source.clip = clip;
			source.PlayOneShot(clip);
		}
	}

}
