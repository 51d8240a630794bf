/*
 * Keeps a looping movement sound running from Awake and sets only its volume each frame: linear in
 * speed between the MIN and MAX settings, optionally scaled by height, and silenced off the
 * ground.
 */
using UnityEngine;

[System.Serializable]
public class MovementAudioHandler : MonoBehaviour 
{
	public bool onlyOnGround = false;
	public bool varyWithHeight = false;
	
	public CarScript2D car;
	public CarScriptAI aiCar;
	
	public float MIN_SPEED;
	public float MAX_SPEED;
	
	public float MIN_VOLUME;
	public float MAX_VOLUME;
	
	public float MIN_HEIGHT;
	public float MAX_HEIGHT;
	
	// Use this for initialization
	public void Awake () 
	{
		audio.loop = true;
		audio.volume = 0;
		audio.Play();
	}

	public void Update () 
	{
		float v = 0;
		float speed = getSpeed();
		float height = getHeight();
		
		//Set volume based on speed
		if (speed > MIN_SPEED)
		{
			if (speed > MAX_SPEED) speed = MAX_SPEED;
			
			// For example, MIN_SPEED 10, MAX_SPEED 30 and speed 20 give v 0.5, which with volumes
			// 0.2 to 1 becomes 0.6; at or below MIN_SPEED the volume stays 0.
			v = (speed-MIN_SPEED)/(MAX_SPEED-MIN_SPEED);
			v = (v*(MAX_VOLUME-MIN_VOLUME))+MIN_VOLUME;
		}
		
		//Set volume based on height
		if (varyWithHeight)
		{
			if (height < MIN_HEIGHT)
				v = 0;
			else
			{
				if (height > MAX_HEIGHT) 
					height = MAX_HEIGHT;
				// Height at MAX_HEIGHT keeps the speed volume whole, and halfway up the range
				// halves it.
				float modHeight = (height - MIN_HEIGHT)/(MAX_HEIGHT-MIN_HEIGHT);
				v *= modHeight;
			}
		}
		
		//Set volume based on ground
		if (onlyOnGround && !isOnGround())
		{
			v = 0;
		}
		
		audio.volume = v;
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
	
	/// <summary>
	/// Only the human car script supplies a height, so with only an AI car assigned this reads 0.
	/// </summary>
	float getHeight()
	{
		float height = 0;
		if ( car != null)
			height = car.height;
		return height;
	}
	
	float getSpeed()
	{
		float speed = 0;
		if ( car != null)
			speed = car.carspeed;
		if ( aiCar != null)
			speed = aiCar.carspeed;
		return speed;
	}
}
