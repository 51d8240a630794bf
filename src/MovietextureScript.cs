/*
 * Plays the movie texture on this object's material, with optional looping, autoplay and sound. At
 * Fast or Fastest quality Awake swaps in lowQualityMaterial and returns, so looping and
 * playOnAwake are skipped.
 */
using System;
using UnityEngine;
[Serializable]
public class MovietextureScript : MonoBehaviour
{
	public bool playOnAwake;

	public bool loop;

	public bool playSound;

	public Material lowQualityMaterial;

	public MovietextureScript()
	{
	}

	public virtual void Awake()
	{
		if (QualityLevel.Fastest == QualitySettings.currentLevel || QualityLevel.Fast == QualitySettings.currentLevel)
		{
			base.renderer.material = lowQualityMaterial;
			return;
		}
		if (loop)
		{
			MovieTexture movieTexture = (MovieTexture)base.renderer.material.mainTexture;
			movieTexture.loop = true;
		}
		if (playOnAwake)
		{
			play();
		}
	}

	public virtual void play()
	{
		// The material's main texture must be a MovieTexture, or this cast throws an
		// InvalidCastException.
		MovieTexture movieTexture = (MovieTexture)base.renderer.material.mainTexture;
		movieTexture.Play();
		if (playSound)
		{
			this.audio.Play();
		}
	}

	public virtual bool isPlaying()
	{
		MovieTexture movieTexture = (MovieTexture)base.renderer.material.mainTexture;
		return movieTexture.isPlaying;
	}

	public virtual void Main()
	{
	}
}
