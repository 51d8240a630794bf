/*
 * Stores the master volume in player preferences under MASTER_VOLUME, default 1, and applies it to
 * the global AudioListener volume. updateListeners applies it only after getVolume has run and
 * only when at least one AudioListener exists, so each MasterVolume's Start reads the value before
 * applying it.
 */
using System;
using UnityEngine;
[Serializable]
public class MasterVolume : MonoBehaviour
{
	private static float masterVolume;

	private static bool gotVolume;

	public MasterVolume()
	{
	}

	public virtual void Start()
	{
		getVolume();
		updateListeners();
	}

	public static float getVolume()
	{
		gotVolume = true;
		return masterVolume = PlayerPrefs.GetFloat("MASTER_VOLUME", 1f);
	}

	public static void setVolume(float to)
	{
		PlayerPrefs.SetFloat("MASTER_VOLUME", to);
		masterVolume = to;
		updateListeners();
	}

	public static void updateListeners()
	{
		AudioListener[] listeners = (AudioListener[])UnityEngine.Object.FindObjectsOfType(typeof(AudioListener));
		if (gotVolume)
		{
			int index = 0;
			int count = listeners.Length;
			while (index < count)
			{
				AudioListener.volume = masterVolume;
				index++;
			}
		}
	}

	public virtual void Main()
	{
	}
}
