/*
 * Plays the AudioSource's assigned clip once at start, then after half a second switches the same
 * source to a different clip that loops continuously.
 */
using UnityEngine;
using System.Collections;

public class BackgroundSound : MonoBehaviour
{
    public AudioClip nonFadeBgSound;

    private AudioSource source;

    // Use this for initialization
    void Start()
    {
        source = GetComponent<AudioSource>();
        source.PlayOneShot(source.clip);
        StartCoroutine(PlayNonFadeSound());
    }

    IEnumerator PlayNonFadeSound()
    {
        yield return new WaitForSeconds(0.5f);
        // PlayOneShot does not depend on source.clip once started, so swapping the clip here
        // leaves the first sound playing out.
        source.clip = nonFadeBgSound;
        source.loop = true;
        source.Play();
    }
}
