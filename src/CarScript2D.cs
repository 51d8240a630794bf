/*
 * Drives a physics car whose body and four wheel rigidbodies move only in the x-y plane. Start
 * must run first: it builds the wheel data, spawns the particle emitters, applies the game-state
 * start rotation and records each body's z. After that, each FixedUpdate works out ground contact
 * from the body and wheel flags and handles reset and nitro keys through CheckItems. It then
 * applies balance forces, engine torque (HandlePhysics to CalcEngine to applyMotorPowerToWheel)
 * and nitro thrust, and finally pins every body back to its recorded z. The static gameState must
 * be assigned before Start, because Start, FixedUpdate, playerReset and raceEnd read its
 * GameStateScript. raceState is 0 while racing and 2 after the finish, which blocks input, resets
 * and nitro.
 */
using UnityEngine;
using System;

[System.Serializable]
public class CarScript2D : MonoBehaviour {
	public ObjectHitAudioHandler audioScript;
	
	public float NitroAirValue = 24.0f;
	public float NitroGroundValue = 40.0f;
	
	/// <summary>
	/// Equals 7,000,000; OnTriggerEnter passes it as the force of the explosion at the car's own
	/// position when a mine is hit.
	/// </summary>
	public float MineStrengthValue = 1000.0f * 1000 * 7.0f;
	
	public float UpExplosionMul = 1.0f;
	
	public AudioClip nitroCollectSound;
	public AudioClip nitroUseSound;

	public float waterLevel = 0f;
	public float maxCornerAccel = 10f;
	public float maxBrakeAccel = 10f;
	public Transform checkPoint;
	public Transform checkPointLast;
	public Transform checkPointLastLast;

	/// <summary>
	/// Keeps a three-deep checkpoint history. Passing the current checkpoint again changes nothing,
	/// so repeated triggers do not push duplicates. Example: passing A then B leaves checkPoint = B
	/// and checkPointLast = A, and a partial reset returns the car to A.
	/// </summary>
	public void setCheckPoint(Transform c)
	{
		if (c == checkPoint)
			return;
		
		checkPointLastLast = checkPointLast;
		checkPointLast = checkPoint;
		checkPoint = c;
	}
	
	public PhysicMaterial tireMat;
	
	public float cogY = 0.0f;
	public float cogZ = -2.00f;
	public float minRPM = 700;
	public float maxRPM = 6000;
	public float carRPM = 0;
	public float maxTorque = 400;
	
	public float shiftDownRPM = 2500;
	public float shiftUpRPM = 5500;
	/// <summary>
	/// Index 0 holds the reverse ratio. gear is cast to int and used as the index, so it must stay
	/// within 0..Length-1.
	/// </summary>
	public float[] gearRatios = new float[] { -0.25f, 2.66f, 1.78f, 1.3f, 1f };
	public float finalDriveRatio = 3.40f;
	
	public Transform wheelFR;
	public Transform wheelFL;
	public Transform wheelBR;
	public Transform wheelBL;
	
	public Rigidbody rigidBR;
	public Rigidbody rigidBL;
	public Rigidbody rigidFR;
	public Rigidbody rigidFL;
	
	public Vector3 posBR;
	public Vector3 posBL;
	public Vector3 posFR;
	public Vector3 posFL;
	public Vector3 posRigid;
	
	public float handlingTendency = 0.7f;
	
	public ParticleEmitter dirtParticlesPrototype;
	public ParticleEmitter dirtBR;
	
	public ParticleEmitter dustParticlesPrototype;
	public ParticleEmitter dustBR;
	
	public ParticleEmitter waterParticlesPrototype;
	public ParticleEmitter waterBR;

	public ParticleEmitter sparkParticlesPrototype;
	public ParticleEmitter sparkParticles;
	
	public TrailRenderer speedTrail;
	
	
	public float hasNitro = 0;

	public Vector3 longJumpStartPos;
	public Vector3 longJumpEndPos;
	public float longJumpDistance = 0;
	
	public bool isPlayerReseting = false;
	
	public Collider collFR;
	public Collider collFL;
	public Collider collBR;
	public Collider collBL;
	 
	public static GameObject gameState;
	public static CheckPoints checkPoints;

	public GUIText GUITextEngine;
	public GUIText GUIGameOver;
	public GUIText GUIGameOverInstance;
	public GUITexture guiGfxMeters;
	public Texture Needle1;
	public Texture Needle2;
	
	public Light carLights;
	
	public int playerId;
	
	// wheel data
	public float suspensionDistance = 0.4f;
	public float springs = 1000;
	public float dampers = 200;
	public float wheelRadius = 3;
	private bool queryUserInput = true;
	
	public float engineRPM;
	
	public float steerVelo = 0;
	public float steerTorque = 0;
	
	private float brake = 0.0f;
	private float steer = 0.0f;
	private float steerBalance = 0.0f;
	public float motor = 0.0f;
	private float skidTime = 0.0f;	
	
	public bool onGround = false;
	public bool onGroundBody = false;
	public bool onGroundFR = false;
	public bool onGroundFL = false;
	public bool onGroundBR = false;
	public bool onGroundBL = false;
	
	private float wheelRPM;
	private float gear = 1;
	private bool balance = false;
	public int balanceCounter = 0;
	
	/* Internal variable containing the Skidmarks object for the scene */
	public Skidmarks skidmarks;
	/* Array [4] containing the WheelData objects for the car wheels */
	private WheelData[] wheels;
	/* Vertical position of the car wheels */
	private float wheelY = 0.0f;
	
	public float rev = 0;
	
	
	/// <summary>
	/// Physics steps left before an upside-down car is flipped by an explosion; FixedUpdate refills
	/// it to 80.
	/// </summary>
	public int stuckCounter = 100;
	public float carspeed = 0;
	public bool braking = false;
	public float height = 0;
	
	public Rigidbody myRigidBody;
	public Transform explosion;
	public Transform returnExplo;
	public AudioClip returnExploSound;
	public AudioClip exploSound;
	
	private int raceState = 0;
	public float maxNitroValue = 2000.0f;
	
	/// <summary>
	/// The first nonzero state sticks: later calls return the stored value unchanged, and
	/// gameOver(0) leaves the race running.
	/// </summary>
	public int gameOver(int state)
	{
		if (raceState != 0)
			return raceState;
			
		raceState = state;
		return raceState;
	}

	/// <summary>
	/// Only finishes the race when currentLap reaches lapAmount; it then records the result and
	/// opens the result screen. Otherwise it returns 0. totalTime must be convertible by
	/// Convert.ToSingle.
	/// </summary>
	public int raceEnd(int currentLap, object totalTime)
	{
		if (raceState != 0)
			return raceState;
		
		GameStateScript gameStateScript = gameState.GetComponent("GameStateScript") as GameStateScript;
		
		if (currentLap >= gameStateScript.lapAmount)
		{
			raceState = 2;
			
			gameStateScript.addResult(Convert.ToSingle(totalTime), true);
			
			gameStateScript.setInResultScreen(true);
		}
		
		return raceState;
	}
	
	public void enableLights(bool isOn)
	{
		carLights.enabled = isOn;
	}
	
	public float speedLimitBias = 0;
	public int lastSkidMarkBR = -1;
	public int lastSkidMarkBL = -1;
	private Vector3 startingPosition;
	private object startingRotation;
	private float playerOrigRot = 0;
	
	public void Start ()
	{
		returnExplo = explosion;

		wheels = new WheelData[4];
		for (int i = 0; i < 4; i++)
		{
			wheels[i] = new WheelData();
		}
		
		// Moves the centre of mass 2 units back by default (cogZ) and stops any initial spin.
		this.rigidbody.centerOfMass = new Vector3(0, cogY, cogZ);
		this.rigidbody.angularVelocity = new Vector3(0, 0, 0);

		wheels[0].graphic = wheelFL;
		wheels[1].graphic = wheelFR;
		wheels[2].graphic = wheelBL;
		wheels[3].graphic = wheelBR;
		
		// Only the back-right wheel gets dirt, dust and water emitters; FixedUpdate moves them
		// along with the car each step.
		dirtBR = Instantiate(dirtParticlesPrototype, rigidbody.transform.position, wheelBR.rotation) as ParticleEmitter;
		DirtParticleScript dirtScript = dirtBR.GetComponent(typeof(DirtParticleScript)) as DirtParticleScript;
		dirtScript.car = this;
		
		dustBR = Instantiate(dustParticlesPrototype, rigidbody.transform.position, wheelBR.rotation) as ParticleEmitter;
		DustParticleScript dustScript = dustBR.GetComponent(typeof(DustParticleScript)) as DustParticleScript;
		dustScript.car = this;
		
		waterBR = Instantiate(waterParticlesPrototype, rigidbody.transform.position, wheelBR.rotation) as ParticleEmitter;
		waterBR.emit = false;
		
		sparkParticles = Instantiate(sparkParticlesPrototype, transform.position, transform.rotation) as ParticleEmitter;
		
		speedTrail.enabled = false;
		
		wheels[0].maxSteerAngle = 30;
		wheels[1].maxSteerAngle = 30;
		
		wheels[2].powered = true;
		wheels[3].powered = true;
		
		wheels[2].handbraked = true;
		wheels[3].handbraked = true;
		
		foreach (WheelData w in wheels)
		{
			if (w.graphic == null) 
				Debug.Log("You need to assign all four wheels for the car script!");
			if (!w.graphic.transform.IsChildOf(transform)) 
				Debug.Log("Wheels need to be children of the Object with the car script");
			// Stores each wheel graphic's starting rotation.
			w.originalRotation = w.graphic.rotation;
		}
		wheelY = wheels[0].graphic.localPosition.y;
		
		skidmarks = FindObjectOfType(typeof(Skidmarks)) as Skidmarks;	// Get the skidmark information
		longJumpStartPos = this.rigidbody.position;
		
		gear = 1;
		
		myRigidBody = this.rigidbody;
		startingPosition = this.rigidbody.position;
		
		// Applies the level's start rotation from the game state; playerReset re-applies the same
		// rotation after a checkpoint reset.
		GameStateScript gameStateScript = gameState.GetComponent("GameStateScript") as GameStateScript;
		transform.Rotate(Vector3.up * gameStateScript.playerRotation);
		
		playerOrigRot = transform.rotation.y;
		
		// These start positions feed the z lock at the end of FixedUpdate; only their z values are
		// used there.
		posBR = rigidBR.transform.position;
		posBL = rigidBL.transform.position;
		posFR = rigidFR.transform.position;
		posFL = rigidFL.transform.position;
		posRigid = this.rigidbody.position;
	}
	
	public float nitroValue = 0;
	public int nitroCounter = 0;
	
	/// <summary>
	/// Shifting uses engineRPM from the previous call, because CalcEngine shifts before it
	/// recalculates. With the defaults, above 5500 rpm it shifts up until gear 4, and below 2500
	/// rpm it shifts down until gear 1. Gear 0 (reverse ratio) is left alone.
	/// </summary>
	public void AutomaticTransmission ()
   	{
    	if (gear > 0)
     	{	// only shift automatically in forward gears
      		if (engineRPM > shiftUpRPM && gear < gearRatios.Length - 1) gear++;
      		if (engineRPM < shiftDownRPM && gear > 1) gear--;
     	}
   	}
   	
   	private Transform explo;
   	
   	/// <summary>
   	/// Spawns returnExplo 1.5 units toward -x. push selects returnExploSound (the upside-down
   	/// flip); otherwise exploSound plays only if one is assigned (mines).
   	/// </summary>
   	public void shootExplosion(bool push)
   	{
   		Vector3 pos = transform.position;
   		pos.x -= 1.5f;
   		explo = Instantiate(returnExplo, pos, transform.rotation) as Transform;
   		
   		if (push)
   			OneShotAudio.Play(returnExploSound, pos, 1.0f, 0.05f);
   		else if (exploSound != null)
   			OneShotAudio.Play(exploSound, pos, 1.0f, 0.05f);
   	}
   	
   	public bool freephysics = false;
   	
   	/// <summary>
   	/// A partial reset needs checkPointLast to be non-null; both callers check this first. A full
   	/// reset reloads the whole scene instead.
   	/// </summary>
   	public void playerReset(bool fullReset)
   	{
		GameStateScript gameStateScript = gameState.GetComponent("GameStateScript") as GameStateScript;
   		
   		isPlayerReseting = false;
  		waterBR.emit = false;
	  	hasNitro = 0;
		nitroCounter = 0;
		steerBalance = 0;
		
   		if (!fullReset)
   		{
	  		// Teleports to the checkpoint before the current one, then zeroes the linear and
	  		// angular velocity of the body and all four wheels so no momentum carries over.
	  		this.transform.position = checkPointLast.position;
	 		myRigidBody.angularVelocity = new Vector3(0, 0, 0);
	  		myRigidBody.velocity = new Vector3(0, 0, 0);
	  		
	  		rigidBL.angularVelocity = new Vector3(0, 0, 0);
	  		rigidBL.velocity = new Vector3(0, 0, 0);
	  		rigidBR.angularVelocity = new Vector3(0, 0, 0);
	  		rigidBR.velocity = new Vector3(0, 0, 0);
	  		rigidFL.angularVelocity = new Vector3(0, 0, 0);
	  		rigidFL.velocity = new Vector3(0, 0, 0);
	  		rigidFR.angularVelocity = new Vector3(0, 0, 0);
	  		rigidFR.velocity = new Vector3(0, 0, 0);
	  		
	  		transform.rotation = Quaternion.identity;
	  		transform.Rotate(Vector3.up * gameStateScript.playerRotation);
			
			// The id returned by the checkpoint tracker tells the game state which objects to
			// restore.
			int checkPointId = checkPoints.tryReset();
			gameStateScript.resetObjects(checkPointId);
		}
		else
		{
			Application.LoadLevel(Application.loadedLevel);
		}
   	}
   	
 	/// <summary>
 	/// Runs 2 seconds after a Reset trigger. It checks the flag again because a manual reset in the
 	/// meantime clears it, so the car is not reset twice.
 	/// </summary>
 	public void invokeReset()
 	{
 		if (isPlayerReseting)
 			playerReset(false);
 	}
   	
   	public float CalcEngine()
   	{
   		AutomaticTransmission();
   		
 		// Example at 10 m/s in gear 1: wheelRPM 300 times 2.66 times 3.4 gives about 2713 rpm.
 		engineRPM = wheelRPM * gearRatios[(int)gear] * finalDriveRatio;		// calculate engine speed in rpm to see if we need to shift gears

		// in case rpm falls below the minimum
		if (engineRPM < minRPM) {
			engineRPM = minRPM;
		}
		
		// u maps engineRPM from 0..maxRPM onto -1..1, and v = 0.5(2 - u²) gives a curve that peaks
		// at 1 at half of maxRPM and drops to 0.5 at the ends. Example: 3000 rpm in gear 1 with
		// motor 1 gives 400 × 1 × 2.66 × 3.4 / 3, about 1206. At or above maxRPM the torque is cut
		// to 0.
		if (engineRPM < maxRPM) { // the engines are rev limited
			// calculate the load factor, where u and v are points on the torque graph
			float u = 2*(engineRPM/maxRPM) - 1;
			float v = 0.5f*(-u*u+2);
			
			return motor * maxTorque * v * gearRatios[(int)gear] * finalDriveRatio / wheelRadius;
		}
		else
		{
			return 0;
		}
	}
	
	public void HandlePhysics()
	{
		Vector3 velocity = this.rigidbody.velocity;
		// Wheel speed is the body speed times 30 (60 × 0.5), not measured from the wheels.
		wheelRPM = velocity.magnitude * 60.0f * 0.5f;
		
		// Clearing the y spin stops the car yawing out of its plane.
		this.rigidbody.angularVelocity = new Vector3(this.rigidbody.angularVelocity.x, 0.0f, this.rigidbody.angularVelocity.z);
		
		Vector3 forward = Vector3.Normalize(transform.TransformDirection(Vector3.forward));
		Vector3 flatForward = Vector3.Normalize(new Vector3(forward.x, 0, forward.z));
		Vector3 flatVelocity = new Vector3(velocity.x, 0, velocity.z);
		float forwardSpeed = Vector3.Dot(flatVelocity, flatForward);
		rev = Mathf.Sign(forwardSpeed);
		
		float torque = CalcEngine();
		// Forward drive is scaled by 30 and reverse or idle by 20. Wheel spin is capped at 30 plus
		// speedLimitBias going forward and 10 otherwise.
		float power = torque * (motor > 0 ? 30 : 20);
		float limit = motor > 0 ? 30 + speedLimitBias : 10;
		
		applyMotorPowerToWheel(rigidBR, limit, power);
		applyMotorPowerToWheel(rigidBL, limit, power);
		applyMotorPowerToWheel(rigidFR, limit, power);
		applyMotorPowerToWheel(rigidFL, limit, power);
	}
	
	public void applyMotorPowerToWheel(Rigidbody rb, float limit, float power)
	{
		// Adds no torque once the wheel's z spin already exceeds the limit in the direction of the
		// power.
		if (power > 0 && rb.angularVelocity.z > limit)
			return;
		if (power < 0 && rb.angularVelocity.z < limit * -1)
			return;
		
		// Negative power while airborne, or while moving with the wheel still spinning forward,
		// also damps the spin by 10% per step. braking ends up reflecting the last wheel handled,
		// which is FL in HandlePhysics.
		if (power < 0 && (!onGround || (carspeed > 0.0005f && rb.angularVelocity.z > 0.1f)))
		{
			Vector3 angular = rb.angularVelocity;
			angular.z = rb.angularVelocity.z * 0.9f;
			rb.angularVelocity = angular;
			braking = true;
		}
		else
		{
			braking = false;
		}
		
		// -Vector3.left is Vector3.right, so the torque acts about the wheel's local x axis.
		rb.AddRelativeTorque(-Vector3.left * power);
	}
	
	public float balanceValue = 0.94f;
	public int onGroundCounter = 0;
		
	public void OnTriggerEnter(Collider other)
	{
		// Pickups are matched by object name. Nitro gives 100 physics steps of boost, which
		// CheckItems spends.
		if (other.name == "Nitro")
		{
			Item item = other.gameObject.GetComponent("Item") as Item;
			
			if (item.isEnabled)
			{
				item.collect();
				hasNitro = 1;
				nitroCounter = 100;
				AudioSource.PlayClipAtPoint(nitroCollectSound, transform.position, 1);
			}
		}
		else if (other.name == "Mine")
		{
			Item item = other.gameObject.GetComponent("Item") as Item;
			
			if (item.isEnabled)
			{
				item.collect();
				
				// Removing downward velocity first means the blast from the car's own position
				// throws it upward instead of only slowing a fall.
				if (myRigidBody.velocity.y < 0)
				{
					Vector3 velocity = myRigidBody.velocity;
					velocity.y = 0;
					myRigidBody.velocity = velocity;
				}
				
				shootExplosion(false);
				
				myRigidBody.AddExplosionForce(MineStrengthValue, myRigidBody.position, 500, 300);
			}
		}
		else if (other.name.StartsWith("Reset"))
		{	
			// Schedules a single delayed reset, and only when there is a checkpoint to return to
			// and no reset is already pending.
			if (!isPlayerReseting && checkPointLast != null)
			{
				isPlayerReseting = true;
	 			Invoke("invokeReset", 2);
				
	 			InGameUIScript inGameUIScript = gameState.GetComponent("InGameUIScript") as InGameUIScript;
	 			inGameUIScript.startStuck();
			}
		}
	}
	
	public void OnCollisionEnter(Collision collision)
	{
		foreach (ContactPoint contact in collision.contacts)
		{
			// Any contact counts as body ground contact. Slow contacts under speed 5 set
			// balanceCounter to 100; faster ones set freephysics.
			onGroundBody = true;

			if (carspeed < 5.0f)
				balanceCounter = 100;
			else
				freephysics = true;
		}

		sprayCollisionSparks(collision.contacts[0], collision.relativeVelocity.magnitude);
		
		if(audioScript != null) 
		{
			audioScript.OnCollisionEnter(collision);
		}
	}
	public void OnCollisionExit(Collision collision)
	{
		onGroundBody = false;
	}
	public void OnCollisionStay(Collision collision)
	{
		sprayCollisionSparks(collision.contacts[0], collision.relativeVelocity.magnitude);
		onGroundBody = true;	
	}
	
	
	/// <summary>
	/// The spark count grows with impact speed: relative velocity 20 emits 7 particles at the
	/// contact point.
	/// </summary>
	public void sprayCollisionSparks(ContactPoint contact, float relVelocity)
	{
		sparkParticles.transform.position = contact.point;
		sparkParticles.Emit((int)(relVelocity * 0.35f));
	}
	
	public void CheckMission()
	{
	}
	
	public void CheckItems(bool onground)
	{
		// Backspace does a checkpoint reset and R reloads the level; both are ignored after the
		// finish (raceState 2).
		if(raceState != 2 && Input.GetKey(KeyCode.Backspace))
		{
			if (checkPointLast != null)
				playerReset(false);
		}
		else if(raceState != 2 && Input.GetKey(KeyCode.R))
		{
			playerReset(true);
		}
		
		int click;
		
		if (raceState != 2 && (Input.GetButton("Nitro1") || Input.GetButton("Nitro2") || Input.GetButton("Nitro3") || Input.GetButton("Nitro4")))
			click = 1;
		else
			click = 0;

		// The trail stays at full length (0.5 s) above 40 m/s and otherwise shrinks by 5% each
		// physics step.
		speedTrail.enabled = true;
		if (this.rigidbody.velocity.magnitude > 40)
		{
			speedTrail.time = 0.5f;
		}
		else
		{
			speedTrail.time *= 0.95f;
		}
	
		// While any nitro button is held and charge remains, each step spends one charge and
		// raises nitroValue by 50, up to 2000 after 40 steps. The use sound plays only on the
		// first step. Releasing the button or running out drops the thrust to zero at once.
		if (click > 0 && nitroCounter > 0) {
			if (nitroValue == 0)
				AudioSource.PlayClipAtPoint(nitroUseSound, transform.position, 1);
			nitroCounter--;
			hasNitro = 0;
			nitroValue += 50.0f;
			if (nitroValue > maxNitroValue)
				nitroValue = maxNitroValue;
			
			FlameTrail flame = this.transform.GetComponent("FlameTrail") as FlameTrail;
			flame.emit = true;
		}
		else
		{
			nitroValue = 0.0f;
			FlameTrail flame2 = this.transform.GetComponent("FlameTrail") as FlameTrail;
			flame2.emit = false;
		}
	
	}
	
	public void FixedUpdate ()
	{
		GameStateScript gameStateScript = gameState.GetComponent("GameStateScript") as GameStateScript;
		
		bool wasOnGround = false;
		// Above y = 24, wasOnGround stays false, so takeoff and landing are only tracked at low
		// altitude.
		if (this.rigidbody.position.y < 24.0f)
			wasOnGround = onGround;
		onGround = false;
		
		// Places the dirt and dust emitters 0.9 below the back-right wheel at the body's z.
		dirtBR.transform.position = wheelBR.transform.position;
		Vector3 dirtPos = dirtBR.transform.position;
		dirtPos.y = dirtBR.transform.position.y - 0.9f;
		dirtBR.transform.position = dirtPos;
		dirtPos = dirtBR.transform.position;
		dirtPos.z = this.rigidbody.position.z;
		dirtBR.transform.position = dirtPos;
		dustBR.transform.position = dirtBR.transform.position;

		waterBR.transform.position = rigidbody.transform.position;

		// The car counts as grounded if the body or any wheel flag is set.
		if (onGroundBody == true)
		{
			onGround = true;
			balanceValue = 0.94f;
		}
		
		if (onGroundFR == true)
		{
			onGround = true;
			balanceValue = 0.94f;
		}
		if (onGroundFL == true)
		{
			onGround = true;
			balanceValue = 0.94f;
		}
		if (onGroundBR == true)
		{
			onGround = true;
			balanceValue = 0.94f;
		}
		if (onGroundBL == true)
		{
			onGround = true;
			balanceValue = 0.94f;
		}
		
		if (!onGround)
		{
			// Skid-mark indices are cleared only after a stay of more than 4 grounded steps, and
			// the long-jump start is recorded on the step the car leaves the ground.
			if (carRPM < 1) carRPM = carRPM * 1.05f;
					
			if(onGroundCounter > 4)
			{
				lastSkidMarkBR = -1;
				lastSkidMarkBL = -1;
			}
			if (wasOnGround == true) longJumpStartPos = this.rigidbody.position;
			onGroundCounter = 0;
			this.rigidbody.drag = 0.1f; 
		}
		else
		{
			// Normalises engine speed: 700 rpm maps to 0 and 5700 to 1.
			carRPM = (engineRPM - 700) / 5000;
		 	
			this.rigidbody.drag = 0.1f;
			// On landing, the straight-line distance from takeoff is compared against the best so
			// far, and longJumpDistance keeps the largest.
			if (wasOnGround == false)
			{
				longJumpEndPos = this.rigidbody.position;
				float d = Vector3.Distance(longJumpStartPos, longJumpEndPos);
				if (d > longJumpDistance)
					longJumpDistance = d;
			}
			onGroundCounter++;
		}
		CheckItems(onGround);
		
		if (!onGround) steerTorque = steerVelo;
		
		// Input is read only while racing and after the countdown. Otherwise motor, steering and
		// brake are zeroed so the car coasts.
		if (raceState == 0 && !gameStateScript.isInStartCountdown()) { 
			brake = Mathf.Clamp01(Input.GetAxis("Vertical") * -1);
			
			balance = false;
			steerBalance = Input.GetAxis("Horizontal");
			motor = Input.GetAxis("Vertical");
		}
		else
		{
			motor = 0;
			steer = 0;
			steerBalance = 0;
			brake = 0;
		}
		
		Vector3 carUp = transform.TransformDirection(Vector3.up);
		Vector3 carForward = transform.TransformDirection(Vector3.forward);
		
		carspeed = this.rigidbody.velocity.magnitude;
		height = getCarHeight();
		int stuckTimeLimit = 80;
		Vector3 collisionMidPoint = Vector3.zero;

		// Losing body contact refills the counter. Resting upside down (carUp.y < -0.5) for 80
		// grounded steps fires an explosion 2 units behind the centre to flip the car.
		if (!onGroundBody)
			stuckCounter = stuckTimeLimit;
		else if (onGround && carUp.y < -0.5f)
		{
			if (stuckCounter > 0)
				stuckCounter--;
			else
			{
				this.rigidbody.angularVelocity = new Vector3(0,0,0);
				collisionMidPoint = this.rigidbody.position;
				collisionMidPoint += -carForward * 2.0f;
				
				shootExplosion(true);
				this.rigidbody.AddExplosionForce(2.5f * 1000000 * UpExplosionMul, collisionMidPoint, 10, 2);
				stuckCounter = stuckTimeLimit;
			}
		}
		
		float accelLimit = 20;
		// When only the rear wheels touch and the car is tilted (carUp.x > 0.5), a forward push
		// and a z torque tip it back onto all wheels; the front-only case is mirrored. This
		// applies only with body contact or below speed 20.
		if(onGroundBody || carspeed < accelLimit)
		{
			float accelStrength = 50 * 1000;
			
			if ((onGroundBL || onGroundBR) && !onGroundFL && !onGroundFR && carUp.x > 0.5f)
			{
				this.rigidbody.AddRelativeForce(Vector3.forward * accelStrength);
				this.rigidbody.AddTorque (0, 0, accelStrength);
			}
			else if ((onGroundFL || onGroundFR) && !onGroundBL && !onGroundBR && carUp.x < -0.5f)
			{
				this.rigidbody.AddRelativeForce(-Vector3.forward * accelStrength);
				this.rigidbody.AddTorque (0, 0, accelStrength * -1);
			}
		}
		
		// The two balance points lie 2 units ahead of and behind the centre along the car's
		// forward axis.
		Vector3 fLeftBalancePos = rigidbody.transform.position;
		Vector3 fRightBalancePos = fLeftBalancePos;
		fLeftBalancePos += carForward * 2.0f;
		fRightBalancePos -= carForward * 2.0f;
		
		float balanceMul = 5000;
		// Only while spinning slower than 5 rad/s: horizontal input pitches the car by pushing the
		// points in opposite directions. On the ground with motor ≥ 0, only the front point is
		// pushed, at 1.8 times the force. Front wheels are always pushed, while rear wheels are
		// pushed only when off the ground.
		if (this.rigidbody.angularVelocity.magnitude < 5)
		{
			if (!onGround || motor < 0)
			{
				this.rigidbody.AddForceAtPosition(-carUp * balanceMul * steerBalance, fLeftBalancePos);
				this.rigidbody.AddForceAtPosition(carUp * balanceMul * steerBalance, fRightBalancePos);
			}
			else
				this.rigidbody.AddForceAtPosition(-carUp * balanceMul * steerBalance * 1.8f, fLeftBalancePos);
			
			rigidFR.AddForceAtPosition(-carUp * balanceMul * steerBalance, rigidFR.transform.position);
			rigidFL.AddForceAtPosition(-carUp * balanceMul * steerBalance, rigidFL.transform.position);
			if (!onGroundBR)
				rigidBR.AddForceAtPosition(carUp * balanceMul * steerBalance, rigidBR.transform.position);
			if (!onGroundBL)
				rigidBL.AddForceAtPosition(carUp * balanceMul * steerBalance, rigidBL.transform.position);
		}
		
		HandlePhysics();
		Vector3 nitroPos = new Vector3(this.rigidbody.position.x, this.rigidbody.position.y + cogY, this.rigidbody.position.z);
		// Nitro thrust reaches 2000 × 40 = 80,000 on the ground and 2000 × 24 = 48,000 in the air,
		// applied at the centre shifted by cogY.
		float mult = NitroGroundValue;
		if (!onGround) mult = NitroAirValue;
		
		this.rigidbody.AddForceAtPosition(carForward * nitroValue * mult, nitroPos);
		
		// Pins the body and each wheel back to the z recorded in Start, so all motion stays in the
		// x-y plane.
		Vector3 lockedPos = this.rigidbody.transform.position;
		lockedPos.z = posRigid.z;
		this.rigidbody.transform.position = lockedPos;
		lockedPos = rigidBR.transform.position;
		lockedPos.z = posBR.z;
		rigidBR.transform.position = lockedPos;
		lockedPos = rigidBL.transform.position;
		lockedPos.z = posBL.z;
		rigidBL.transform.position = lockedPos;
		lockedPos = rigidFR.transform.position;
		lockedPos.z = posFR.z;
		rigidFR.transform.position = lockedPos;
		lockedPos = rigidFL.transform.position;
		lockedPos.z = posFL.z;
		rigidFL.transform.position = lockedPos;
	}	
	
	private float getCarHeight()
	{
		Vector3 rayDirection = Vector3.down;
		float maxHeight = 4000.0f;
		RaycastHit[] hits = Physics.RaycastAll(this.rigidbody.transform.position, rayDirection, maxHeight);
		
		if(hits.Length > 0)
		{
			// Height is measured to the nearest hit, as RaycastAll does not promise any order of
			// hits; with no hit within 4000 the height is 0.
			RaycastHit nearest = hits[0];
			foreach (RaycastHit hit in hits)
				if (hit.distance < nearest.distance) nearest = hit;
			return this.rigidbody.transform.position.y - nearest.point.y;
		}
		
		return 0;
	}
}
