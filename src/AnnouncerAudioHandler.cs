/*
 * Holds announcer clips set in the Inspector; playSound plays any given clip as a one-shot on this
 * object's AudioSource.
 */
using UnityEngine;

[System.Serializable]
public class AnnouncerAudioHandler : MonoBehaviour
{
	public AudioClip missionRecordSound;
	public AudioClip missionSuccessSound;
	public AudioClip missionFailSound;
	public AudioClip goSound;
	public AudioClip timeRunningOutSound;
	public AudioClip praiseSound;
	
	public void playSound(AudioClip sound)
	{
		audio.PlayOneShot(sound);
	}
}
