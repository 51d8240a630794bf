/*
 * Plays a clip once at a position from a new object with its own AudioSource, scaled by the master
 * volume, and destroys that object after the clip's length.
 */
using System;
using UnityEngine;
[Serializable]
public class OneShotAudio : MonoBehaviour
{
	public OneShotAudio()
	{
	}

	public static AudioSource Play(AudioClip clip, Vector3 position, float volume, float rolloff)
	{
		GameObject gameObject = new GameObject("One shot audio");
		gameObject.transform.position = position;
		AudioSource audioSource = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
		audioSource.clip = clip;
		audioSource.volume = volume * MasterVolume.getVolume();
		audioSource.rolloffFactor = rolloff;
		audioSource.Play();
		UnityEngine.Object.Destroy(gameObject, clip.length);
		return audioSource;
	}

	public virtual void Main()
	{
	}
}
