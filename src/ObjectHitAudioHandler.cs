using UnityEngine;

[System.Serializable]
public class ObjectHitAudioHandler : MonoBehaviour 
{
	public static float MINIMUM_IMPACT_FORCE = 4f;
	public static float MAXIMUM_IMPACT_FORCE = 13f;
	/// <summary>
	/// Static initializers run once, so changing a limit at runtime leaves this spread unchanged.
	/// </summary>
	public static float IMPACT_FORCE_SPREAD = MAXIMUM_IMPACT_FORCE - MINIMUM_IMPACT_FORCE;
	
	public static float VOLUME_AT_MINIMUM = 0.4f;
	public static float VOLUME_AT_MAXIMUM = 1f;
	public static float VOLUME_SPREAD = VOLUME_AT_MAXIMUM - VOLUME_AT_MINIMUM;
	
	public static int MAX_PLAY_COUNT = 24;
	public static float MAX_PLAY_REPEAT = 0.2f; //Seconds
	
	/// <summary>
	/// The count is shared by every instance. It caps overlapping impact sounds scene-wide, and
	/// soundPlayed releases each slot after its clip ends, or OnDestroy if the object goes first.
	/// </summary>
	public static int playCount = 0; 
	
	public AudioClip[] sounds;
	
	public float multiply = 1f;
	
	private float lastSoundPlayed = 0;
	private int pendingSounds = 0;
	
	public void OnCollisionEnter (Collision col) 
	{
		if (playCount < MAX_PLAY_COUNT)
		{
			if (col.relativeVelocity.magnitude >= MINIMUM_IMPACT_FORCE)
			{	
				float impactForce = col.relativeVelocity.magnitude * multiply;
				if (impactForce > MAXIMUM_IMPACT_FORCE) impactForce = MAXIMUM_IMPACT_FORCE;
				
				// An impact of 8.5 gives 0.5 of the spread and a volume of 0.7.
				float percentageOfSpread = (impactForce - MINIMUM_IMPACT_FORCE)/IMPACT_FORCE_SPREAD;
				
				//Setup play volume of sound
				float volume = percentageOfSpread * VOLUME_SPREAD + VOLUME_AT_MINIMUM;
				
				//Pick sound
				AudioClip chosenSound = getSound(percentageOfSpread);
				
				if (Time.time - lastSoundPlayed > MAX_PLAY_REPEAT)
				{
					//Play sound
					OneShotAudio.Play(chosenSound, col.contacts[0].point, volume, 0.05f);
					lastSoundPlayed = Time.time;
					playCount++;
					pendingSounds++;
					
					Invoke("soundPlayed", chosenSound.length);
				}
			}			
		}
	}
	
	public void soundPlayed()
	{
		playCount--;
		pendingSounds--;
	}
	
	public void OnDestroy()
	{
		// A destroyed object's pending soundPlayed calls never run, so their slots are freed here.
		playCount -= pendingSounds;
	}
	
	private AudioClip getSound(float force)
	{
		// The 0.99 factor maps force 1 to the last clip instead of one past it.
		return sounds[Mathf.Abs((int)(force*0.99f*sounds.Length))];
	}
}
