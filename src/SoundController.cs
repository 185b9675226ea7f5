/*
 * Holds the game's clips and audio sources and publishes a static instance, set in Start, for
 * other scripts.
 */
using UnityEngine;

public class SoundController : MonoBehaviour {

	public AudioClip clickSound;
	public AudioClip carCollision;
	public AudioClip carBoost;

	public static SoundController Static;

	public AudioSource[] audioSources;

	public AudioSource backgroundAudio;

	public AudioSource ScoreCountingAudio;
	// Use this for initialization
	void Start () {
		Static = this;
	}

	public void PlayClickSound()
	{
		swithAudioSources(clickSound);
	}

	public void CarCollisionSound()
	{
	swithAudioSources(carCollision);
	}

	public void CarBoostSound()
	{
		// Boost plays on this object's own AudioSource rather than the pair.
		audio.PlayOneShot(carBoost);
	}

	void swithAudioSources(AudioClip clip)
	{
		// Switching to the second source while the first is busy lets two clips overlap.
		if(audioSources[0].isPlaying)
		{
			audioSources[1].PlayOneShot(clip);
		}else
		{
			audioSources[0].PlayOneShot(clip);
		}
	}
}
