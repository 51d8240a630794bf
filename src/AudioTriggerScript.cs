/*
 * Plays this object's AudioSource when a collider enters its trigger, limited to colTo when that
 * is set, and then stops stopSource if one is given.
 */
using System;
using UnityEngine;
[Serializable]
public class AudioTriggerScript : MonoBehaviour
{
	public Collider colTo;

	public AudioSource stopSource;

	public AudioTriggerScript()
	{
	}

	public void OnTriggerEnter(Collider other)
	{
		if (null == colTo || other == colTo)
		{
			this.audio.Play();
			if (null != stopSource)
			{
				stopSource.Stop();
			}
		}
	}

	public virtual void Main()
	{
	}
}
