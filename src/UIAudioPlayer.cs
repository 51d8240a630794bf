/*
 * Plays press, hover and select clips set in the Inspector as one-shots on this object's
 * AudioSource, so they can overlap.
 */
using UnityEngine;

[System.Serializable]
public class UIAudioPlayer : MonoBehaviour
{
	public AudioClip pressSound;
	public AudioClip hoverSound;
	public AudioClip selectSound;
	
	public void playPressSound()
	{
		audio.PlayOneShot(pressSound);
	}
	
	public void playHoverSound()
	{
		audio.PlayOneShot(hoverSound);
	}
	
	public void playSelectSound()
	{
		audio.PlayOneShot(selectSound);
	}
}
