/*
 * Keeps the background music volume in player preferences under MUSIC_VOLUME, default 0.3, with a
 * static copy; setMusicVolume stores a new value and applies it at once to every BGMusicPlayer's
 * source, while each new player reads it in Awake.
 */
using System;
using UnityEngine;
[Serializable]
public class BGMusicPlayer : MonoBehaviour
{
	private static float musicVolume;

	public BGMusicPlayer()
	{
	}

	public virtual void Awake()
	{
		getMusicVolume();
		this.audio.volume = musicVolume;
	}

	public static float getMusicVolume()
	{
		return musicVolume = PlayerPrefs.GetFloat("MUSIC_VOLUME", 0.3f);
	}

	public static void setMusicVolume(float to)
	{
		PlayerPrefs.SetFloat("MUSIC_VOLUME", to);
		musicVolume = to;
		BGMusicPlayer[] players = (BGMusicPlayer[])UnityEngine.Object.FindObjectsOfType(typeof(BGMusicPlayer));
		int index = 0;
		int count = players.Length;
		while (index < count)
		{
			players[index].audio.volume = to;
			index++;
		}
	}

	public virtual void Main()
	{
	}
}
