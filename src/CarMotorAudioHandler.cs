/*
 * Plays engine audio each frame from the motor input of the assigned human or AI car script.
 * Update steps through acceleration, a full-speed loop, a release clip picked by how long the
 * throttle was held, and an idle loop on the main AudioSource, while a child source made in Awake
 * carries overlapping skid, release and brake clips.
 */
using UnityEngine;

[System.Serializable]
public class CarMotorAudioHandler : MonoBehaviour
{
	public CarScript2D car;
	public CarScriptAI aiCar;
	
	public AudioClip relSoundLow;
	public AudioClip relSoundMed;
	public AudioClip relSoundHigh;
	public AudioClip accSound;
	public AudioClip idleSound;
	public AudioClip fullSpeedSound;
	public AudioClip breakSound;
	public AudioClip skidSound;
	
	public float modPitch = 0;
	
	AudioClip releaseSound;
	
	bool wasRunning;
	bool wasIdling;
	double engineStartTime;
	
	GameObject extraSound;
	
	public void Awake()
	{
		wasRunning = false;
		wasIdling = false;
		// The child sits at the car's origin and copies volume and rolloff, so its clips sound
		// from the same place as the engine.
		extraSound = new GameObject("ExtraMotorSoundPlayer");
		extraSound.AddComponent(typeof(AudioSource));
		extraSound.audio.volume = audio.volume;
		extraSound.audio.rolloffFactor = audio.rolloffFactor;
		extraSound.transform.parent = transform;
		extraSound.transform.localPosition = new Vector3(0,0,0);
	}
	
	public void stopAllSounds()
	{
		audio.Stop();
	}
	
	double getMotorLevel()
	{
		if (car != null)
			return car.motor;
		if (aiCar != null)
			return aiCar.motor;
		return 0;
	}
	
	bool isOnGround()
	{
		bool onGround = false;
		if ( car != null)
			onGround = car.onGround;
		if ( aiCar != null)
			onGround = aiCar.onGround;
		return onGround;
	}
	
	float getRpmLevel()
	{
		//0.8 = min
		//0.5 = pitch fall range
		float rpmLevel = 0f;
		if (car != null)
			rpmLevel = car.carRPM;
		if (aiCar != null)
			rpmLevel = aiCar.motor;
		// Maps RPM onto a pitch from 0.8 upward; for example carRPM 0.4 gives 0.4*0.5+0.8 = 1.0.
		return rpmLevel*0.5f + 0.8f;
	}
	
	//Checks whether nitro is in use
	bool getIsUsingNitro()
	{
		bool usingNitro = false;
		if (car!=null)
			usingNitro = (car.nitroValue>0);
		if (aiCar!=null)
			usingNitro = (aiCar.nitroValue>0);
		return usingNitro;
	}
	
	void playSound(AudioClip s)
	{
		// Returning early keeps a clip that is already playing from restarting every frame; pitch
		// is reset only when modPitch is nonzero.
		if (audio.clip == s && audio.isPlaying)
			return;
		
		audio.clip = s;
		audio.loop = false;
		if (modPitch != 0)
			audio.pitch = 1f+modPitch;
		audio.Play();
	}
	
	void loopSound(AudioClip s)
	{
		if (audio.clip == s && audio.isPlaying)
			return;
		
		audio.clip = s;
		audio.loop = true;
		if (modPitch != 0)
			audio.pitch = 1f+modPitch;
		audio.Play();
	}
	
	public void playExtraSound(AudioClip clip, float pitch)
	{
		extraSound.audio.clip = clip;
		extraSound.audio.pitch = pitch;
		extraSound.audio.Play();
	}
	
	public void Update()
	{
		if (getMotorLevel() > 0)
		{
			wasIdling = false;
			
			//If starting to accelerate
			if (!wasRunning)
			{
				playSound(accSound);
				engineStartTime = Time.time;
				
				if (isOnGround())
					playExtraSound(skidSound, 1);
			}
			//If finished accelerating, play loop
			else if (!audio.isPlaying)
				loopSound(fullSpeedSound);
			else
			{
				// While the acceleration clip is still playing, its pitch follows RPM.
				audio.pitch = getRpmLevel() + modPitch;
			}
			wasRunning = true;
		}
		else if (wasRunning)
		{
			// Throttle hold time picks the release clip: 0.3 s gives relSoundLow, 0.7 s
			// relSoundMed and 1.2 s relSoundHigh.
			double releaseTime = Time.time - engineStartTime;
			
			//If released faster
			if (releaseTime < 0.5f)
				releaseSound = relSoundLow;
			else if (releaseTime < 1.0f)
				releaseSound = relSoundMed;
			else 
				releaseSound = relSoundHigh;
			
			audio.Stop();
			playExtraSound(releaseSound, getRpmLevel() + modPitch);
			
			wasRunning = false;
			
			// Both clips share the one extra source, so a brake clip here takes the place of the
			// release clip just started.
			if (getMotorLevel() < 0 && isOnGround())
				playExtraSound(breakSound, 1);
		}
		else if (getMotorLevel() <= 0 && !audio.isPlaying)
		{
			loopSound(idleSound);
			wasIdling = true;
		}
		
		//Raise the pitch while nitro is in use
		if (getIsUsingNitro()){
				// Runs after the branches above, so nitro overrides any pitch they set this frame.
				audio.pitch = 1.4f+modPitch;
		}
	}
}
