/*
 * Drives a car on a Rigidbody. Each FixedUpdate gathers ground contact from the collision
 * callbacks and the per-wheel flags, handles nitro and jump input, reads the axes into motor,
 * brake and steer, and pushes a tipped car upright. It then runs HandlePhysics when grounded and
 * upright, or air steering otherwise, and ends with UpdateWheels to spin the wheel graphics.
 * HandlePhysics sets wheelRPM, which CalcEngine turns into engineRPM and drive torque after
 * AutomaticTransmission picks a gear. Start must run first to build the wheel data, meters, dust
 * emitter and strings. raceState 0 means racing; gameOver and raceEnd set it once.
 */
using UnityEngine;

public class CarScript : MonoBehaviour {
	public ObjectHitAudioHandler audioScript;
	public AudioClip nitroCollectSound;
	public AudioClip nitroUseSound;
	public float maxCornerAccel = 10;
	public float maxBrakeAccel = 10;
	public int cogY = 0;	//y-offset of center of gravity
	public float cogZ =-1;	//z-offset of center of gravity
	public int minRPM = 700;
	public int maxRPM = 6000;
	public float carRPM = 0;
	public int maxTorque = 400;
	public int shiftDownRPM = 2500;
	public int shiftUpRPM = 5500;
	/// <summary>
	/// Index 0 is the negative reverse ratio, chosen only in HandlePhysics; AutomaticTransmission
	/// moves only between index 1 and the last index.
	/// </summary>
	public float[] gearRatios = new float[5]{-2.66f, 2.66f, 1.78f, 1.3f, 1.0f};
	public float finalDriveRatio = 3.4f;
	public float handlingTendency = 0.7f;
	public Transform wheelFR;
	public Transform wheelFL;
	public Transform wheelBR;
	public Transform wheelBL;
	public Transform stringFobj;
	public Transform stringBobj;
	private Transform stringF;
	public Transform stringB;
	private Quaternion stringForigRot;
	private Quaternion stringBorigRot;
	public ParticleEmitter dustParticles;
	public ParticleEmitter dustBR;
	public TrailRenderer nitroParticles;
	public int hasNitro=0;
	public Vector3 longJumpStartPos;
	public Vector3 longJumpEndPos;
	public float longJumpDistance=0.0f;
	public Collider collFR;
	public Collider collFL;
	public Collider collBR;
	public Collider collBL;
	public GUIText GUITextEngine;
	public GUIText GUIGameOver;
	public GUIText GUIGameOverInstance;
	public GUITexture guiGfxMeters;
	public Texture Needle1;
	public Texture Needle2;
	static public GameObject gameState;
	public int playerId;
	private bool queryUserInput=true;
	public float suspensionDistance=0.4f;
	public int springs=1000;
	public int dampers=200;

	public int wheelRadius=3;
	
	public float engineRPM;
	public float steerVelo=0;
	public float steerTorque=0;
	private float brake=0;
	private float handbrake=0;
	private float steer=0;
	public float motor=0;
	private float skidTime=0;
	public bool onGround = false;
	public bool onGroundBody = false;
	public bool onGroundFR = false;
	public bool onGroundFL = false;
	public bool onGroundBR = false;
	public bool onGroundBL = false;
	private float cornerSlip=0;
	private float driveSlip=0;
	private float wheelRPM;
	private int gear=1;
	private bool balance=false;
	public int balanceCounter=0;
	public Skidmarks skidmarks;
	
	private WheelData[] wheels;
	
	
	private float wheelY = 0;
	public float rev =0;
	public float carspeed;
	
	public float lastCollisionDot=1;
	public Rigidbody myRigidBody;
	public Transform explosion;
	public Transform myExplo;
	
	/// <summary>
	/// Stays 0 while racing; gameOver stores its caller's state and raceEnd stores 2. Any nonzero
	/// value stops input in FixedUpdate, and OnGUI stops drawing at 2 or above.
	/// </summary>
	private int raceState=0;
	public float maxNitroValue=2000;
	
	public int lastSkidMarkBR=-1;
	public int lastSkidMarkBL=-1;
	private Vector3 startingPosition;
	private object startingRotation;
	private GUITexture gfxMeters;
	private int nitroMeter=0;

	public float nitroValue=0.0f;
	public int nitroCounter=0;
	private Transform explo;
	public bool freephysics = false;
	/// <summary>
	/// Per-step factor on angular velocity while airborne: reset to 0.94 on any contact and raised
	/// 0.08 percent per step up to 1, so damping fades during a long jump.
	/// </summary>
	public float balanceValue = 0.94f;
	public int onGroundCounter = 0;

	/// <summary>
	/// Latches the first nonzero state and removes the meters; once raceState is set, later calls
	/// change nothing and just return it.
	/// </summary>
	public int gameOver (int state) {
		if (raceState!=0) return raceState;
		else {
			raceState = state;
			Destroy(gfxMeters);
			
			return raceState;
		}			
	}
	
	/// <summary>
	/// Only when currentLap reaches lapAmount does it set state 2, record totalTime converted to
	/// float as a finished result and open the result screen; earlier laps return 0.
	/// </summary>
	public int raceEnd (int currentLap, object totalTime) {
		if (raceState!=0) return raceState;
		else {
			GameStateScript gameState = (GameStateScript)CarScript.gameState.GetComponent("GameStateScript");
	    	if(currentLap >= gameState.lapAmount) { // End of race 
				raceState=2;
				Destroy(gfxMeters);
				gameState.addResult(System.Convert.ToSingle(totalTime),true);
				gameState.setInResultScreen(true);
			}
			return raceState;
		}			
	}

	public void OnGUI () {
		if (raceState >= 2) return;
		float nitroAngle;
		float carSpeedAngle = carspeed;
		// Speed turns the needle 6 degrees per unit, capped at 284; with the -140 offset, speed 20
		// gives 120-140 = -20 degrees.
		carSpeedAngle *= 6;
		if (carSpeedAngle >284) carSpeedAngle = 284;

		GUI.depth = -10;
		int width = Screen.width-168;
		int height = 18;
		GUI.matrix = Matrix4x4.TRS (new Vector3 (0,0,0), Quaternion.identity, new Vector3 (1,1,1));
		GUIUtility.RotateAroundPivot(carSpeedAngle-140, new Vector2 (width+29, height+29));
		GUI.Label(new Rect(width, height, 64, 64),Needle1);
		
		width = Screen.width-82;
		height = 35;
		// With no stored pickup the nitro needle follows the burn countdown: nitroCounter 100
		// gives 165 degrees, falling to 0.
		nitroAngle = nitroCounter*1.65f;

		if (hasNitro != 0) {
			// While a pickup is held the needle climbs 5 degrees per OnGUI call up to 165, the
			// full-burn angle.
			if (nitroMeter < 165) nitroMeter+=5;
			nitroAngle = nitroMeter;
		}else nitroMeter = 0;
		GUI.matrix = Matrix4x4.TRS (new Vector3 (0f,0f,0f), Quaternion.identity, new Vector3 (1,1,1));
		GUIUtility.RotateAroundPivot(-100-nitroAngle, new Vector2 (width+28, height+32));
		GUI.Label(new Rect(width, height, 64, 64),Needle2);
		
	}
	public void Start () {
		// Places the meters at the top-right viewport corner, then shifts its pixel rect 186 left
		// and 124 down; pixelInset is a struct, so each change is written back.
		gfxMeters = (GUITexture)Instantiate(guiGfxMeters, new Vector3(1, 1, 0), Quaternion.identity);
		Rect inset = gfxMeters.pixelInset;
		inset.x = -186;
		gfxMeters.pixelInset = inset;
		inset = gfxMeters.pixelInset;
		inset.y = -124;
		gfxMeters.pixelInset = inset;
		myExplo = explosion;
		wheels = new WheelData[4];
		for(var i=0; i<4; ++i) wheels[i] = new WheelData();
		
		rigidbody.centerOfMass = new Vector3(0, cogY, cogZ);	//adjust center of mass (in local space!)
		
		// Index order matters: 0 and 1 are the steerable front wheels, 2 and 3 the powered,
		// handbraked rear ones.
		wheels[0].graphic = wheelFL;
		wheels[1].graphic = wheelFR;
		wheels[2].graphic = wheelBL;
		wheels[3].graphic = wheelBR;

		dustBR = Instantiate(dustParticles,wheelBR.position,wheelBR.rotation) as ParticleEmitter;
		
		nitroParticles.enabled = false;
		
		wheels[0].maxSteerAngle = 30;
		wheels[1].maxSteerAngle = 30;
		
		wheels[2].powered = true;
		wheels[3].powered = true;
		
		wheels[2].handbraked = true;
		wheels[3].handbraked = true;
		
		foreach (WheelData wheel in wheels)	//check if everything is alright
		{
			if (wheel.graphic == null) Debug.Log("You need to assign all four wheels for the car script!");
			if (!wheel.graphic.transform.IsChildOf(transform)) Debug.Log("Wheels need to be children of the Object with the car script");
			wheel.originalRotation = wheel.graphic.localRotation;	//store original offset
		}
		wheelY = wheels[0].graphic.localPosition.y;
		
		skidmarks = FindObjectOfType(typeof(Skidmarks)) as Skidmarks;	//Get reference to the skidmarks object
		longJumpStartPos = rigidbody.position;
		gear = 1;
		myRigidBody = rigidbody;
		initStrings();
		startingPosition = rigidbody.position;
		GameStateScript gameState = (GameStateScript)CarScript.gameState.GetComponent("GameStateScript");
		transform.Rotate(Vector3.up*gameState.playerRotation);
		
	}

	public void UpdateWheels () {
			
		// Handbrake slip grows 0.1 per unit of speed at full handbrake, capped at 1; speed 5 gives
		// 0.5.
		float handbrakeCorrective = handbrake*rigidbody.velocity.magnitude*0.1f;
		if (handbrakeCorrective>1) handbrakeCorrective=1f;

		float val = 0.0f;
		foreach (WheelData w in wheels)	//update wheel rotations
		{
			// Both terms scale with rev, so wheels spin backwards when moving backwards; the
			// throttle term adds 360 degrees per second at full motor, even at rest.
			w.rotation += wheelRPM/60*rev*36*Time.fixedDeltaTime;	//calc turn angle of this wheel
			w.rotation += motor*rev*Time.fixedDeltaTime*360;
			w.rotation = Mathf.Repeat(w.rotation, 360);	//stays within 0-360 degree range
			// Euler x is the spin and y the steer, e.g. steer 0.5 on a 30-degree wheel gives 15;
			// it is applied on top of the rest rotation stored in Start.
			w.graphic.localRotation = Quaternion.Euler(w.rotation, w.maxSteerAngle*steer, 0)*w.originalRotation;	//apply rotation
			
			float slip = cornerSlip + (w.powered?driveSlip:0) + (w.handbraked?handbrakeCorrective:0);
			val += slip;
			}
			
			if (stringB!=null) {
				
				Vector3 dirVector = (wheelBR.localPosition-wheelBL.localPosition);
				// The rear string is rebuilt from identity each step: body yaw, two fixed turns to
				// its model axes, then a roll term from body roll and rear axle tilt.
				stringB.rotation = Quaternion.identity;
				stringB.Rotate(Vector3.up*rigidbody.rotation.eulerAngles.y);
				stringB.Rotate(Vector3.left*90);
				stringB.Rotate(Vector3.forward*270);
				stringB.Rotate(Vector3.left*(rigidbody.rotation.eulerAngles.z*-1-dirVector.normalized.y*180));
				stringB.position = ((wheelBR.position+wheelBL.position)*0.5f);
				
			}
			if (stringF!=null) {
				Vector3 dirVector = (wheelFR.position-wheelFL.position);
				stringF.rotation = Quaternion.identity;
				// The front string copies the full body orientation, not only yaw, before its
				// fixed model turns.
				stringF.Rotate(rigidbody.rotation.eulerAngles.x,rigidbody.rotation.eulerAngles.y,rigidbody.rotation.eulerAngles.z);
				stringF.Rotate(Vector3.left*90);
				stringF.Rotate(Vector3.forward*90);
				stringF.position = ((wheelFR.position+wheelFL.position)*0.5f);
				
			}
		val /= wheels.Length;	//calc value of slipping for skidmarks and audio
	}
	
	public void initStrings () {
			
			if (stringBobj != null) {
				stringB = Instantiate(stringBobj,new Vector3(0,0,0),Quaternion.identity) as Transform;
				stringBorigRot = stringB.localRotation;
			}
			if (stringFobj != null) {
				stringF = Instantiate(stringFobj,new Vector3(0,0,0),Quaternion.identity) as Transform;
				stringForigRot = stringF.rotation;
			}
	}
	
	
	public void AutomaticTransmission () {	//automated gear selection (if player is to lazy ;)
		// Reverse (gear 0) is left alone; forward gears change by at most one per call, up above
		// shiftUpRPM to the last ratio, down below shiftDownRPM to gear 1.
		if (gear > 0) {
			if (engineRPM > shiftUpRPM && gear < (gearRatios.Length-1))	gear += 1;
			if (engineRPM < shiftDownRPM && gear > 1)	gear -= 1;
		}
	}

	public float CalcEngine () {
		
		// Brake or handbrake above 0.1 cuts throttle; since motor is a field, UpdateWheels sees
		// the cut too.
		if ((brake + handbrake) > 0.1) motor = 0;
		
		// Airborne, the engine free-revs: full throttle adds 17500 RPM per second, none drops
		// 7500, clamped to minRPM..maxRPM, and no force is returned.
		if (!onGround) {
			engineRPM += ((motor-0.3f)*25000)*Time.deltaTime;
			engineRPM = Mathf.Clamp(engineRPM, minRPM, maxRPM);
			return 0;
		}
		else {
		AutomaticTransmission();
		//finalFactor for gearing + wheelrpm
		engineRPM = wheelRPM*gearRatios[gear]*finalDriveRatio;
		if (engineRPM < minRPM ) engineRPM = minRPM;
		// At or above maxRPM no torque is produced, acting as a rev limiter.
		if (engineRPM < maxRPM)	//if engine is not redlining calc torque
		{
			// x maps RPM onto -1..1 and y = 0.5*(2 - x*x) peaks at 1 at half of maxRPM and falls
			// to 0.5 at the ends; 3000 of 6000 gives y 1.
			float x = 2*(engineRPM/maxRPM)-1;	//torque-multiplier
			float y = 0.5f*(x*(-1)*x+2);
			// Gear 1 with defaults gives 2.66*3.4/3 ≈ 3.01; the negative reverse ratio makes the
			// result negative.
			float fTq = gearRatios[gear]*finalDriveRatio/wheelRadius;
			//then times total gear multiplier (gear * finaldrive) then divided by wheel radius
			return motor*maxTorque*y*fTq;
		}
		else return 0;
		}
	}
	
	public void HandlePhysics () {
		
		// Only the horizontal part of the velocity drives the maths below.
		Vector3 velo = rigidbody.velocity;
		
		// wheelRPM comes from total body speed, 30 per unit, not from wheel contact: speed 20
		// gives 600.
		wheelRPM = velo.magnitude * 60 * 0.5f;
		// Physics yaw is discarded each step; turning comes only from the transform.Rotate at the
		// end.
		rigidbody.angularVelocity = new Vector3(rigidbody.angularVelocity.x,0,rigidbody.angularVelocity.z);
			
		Vector3 forwardDir = transform.TransformDirection(Vector3.forward);
		Vector3 forwardFlatDir = Vector3.Normalize(new Vector3(forwardDir.x,0,forwardDir.z));
		Vector3 flatVelo = new Vector3(velo.x,0,velo.z);
		
		Vector3 brakeAccelDir = -flatVelo.normalized;
		float forwardSpeed = Vector3.Dot(flatVelo, forwardFlatDir);
		
		rev = Mathf.Sign(forwardSpeed);
		int reverse = 1;
		
		// Holding brake while rolling back or nearly still (flat speed squared under 0.1) engages
		// reverse gear 0.
		if (( rev < 0 || flatVelo.sqrMagnitude < 0.1 ) ) if (brake > 0.1f) {gear = 0; }
		// In reverse the pedals swap: brake becomes half-strength throttle and throttle becomes
		// brake; pressing throttle while moving forward or nearly still returns to gear 1.
		if (gear == 0) {
			float tmp = brake;
			brake = motor;
			motor = tmp*0.5f;
			reverse = -1;
			if (( rev > 0 || flatVelo.sqrMagnitude < 0.1 ) && (brake>0.1f )) gear = 1;
		}

		//Make forwarddir multiplied with current velocity length, and angle-it with steering angle
		forwardFlatDir *=flatVelo.magnitude;
		// The target velocity is the heading scaled to current speed, turned by up to 30 degrees
		// of steer and flipped in reverse.
		forwardFlatDir = Quaternion.AngleAxis(steer*30,Vector3.up)*forwardFlatDir;
		forwardFlatDir *= reverse;

		
		
		//Calc brakedir
		Vector3 brakeAccel = brakeAccelDir*brake*rigidbody.mass*maxBrakeAccel;
		///Calc Cornerdir
	
		Vector3 cornerAccel = forwardFlatDir-flatVelo;
		// The corner force steers velocity toward the target, capped at maxCornerAccel per unit
		// mass: a needed change of 4 under cap 10 uses 4.
		var neededAccelMagnitude = cornerAccel.magnitude;
		var accelFactor = maxCornerAccel;
		if (accelFactor > neededAccelMagnitude) {
			accelFactor = neededAccelMagnitude;
		}
		cornerAccel = -(flatVelo-forwardFlatDir).normalized*accelFactor*rigidbody.mass;
		
		// Used grip fraction cubed: 4 of 10 gives 0.064, approaching 1 only near the cap.
		cornerSlip = Mathf.Pow(accelFactor/maxCornerAccel,3);
		
		// Alignment of motion and target divided by half the speed, clamped to 0.01..2: aligned at
		// speed 10 gives 0.2, so cornering force weakens with speed.
		var driveQuality = Vector3.Dot(Vector3.Normalize(flatVelo),Vector3.Normalize(forwardFlatDir));
		if (rigidbody.velocity.magnitude >0) driveQuality /= rigidbody.velocity.magnitude*0.5f;
		if (driveQuality>2) driveQuality = 2;
		if (driveQuality<0.01) driveQuality = 0.01f;
		float enginePower = CalcEngine();
		
		if (nitroCounter>0) enginePower+=nitroValue;
			
		forwardFlatDir = Vector3.Normalize(new Vector3(forwardDir.x,0,forwardDir.z));
		// All forces act at the car's origin, so they add no torque; drive, brake and corner use
		// gains 200, 2 and 80.
		rigidbody.AddForceAtPosition(forwardFlatDir*enginePower*(200)+brakeAccel*2+cornerAccel*driveQuality*80,transform.position);

		//Limit rotatespeed
		var driftMultiplier = 1+handbrake*4;
		// How fast steerVelo may change: 15/(2v+1)+1, so 16 at rest and about 1.71 at speed 10,
		// times up to 5 at full handbrake.
		float rotSpeedMaxMultiplier = (15/(((rigidbody.velocity.magnitude)*2)+1)+1)*driftMultiplier;
		float rotSpeedMultiplier = 1-handlingTendency*cornerSlip;
		float rotDec = 2*Time.fixedDeltaTime*driftMultiplier*rotSpeedMultiplier;
		// Below speed 20 the gain is 0.1 per unit instead of 0.05.
		float rotAccel =  (velo.magnitude*0.05f);
		if (rotAccel < 1) rotAccel = velo.magnitude*0.1f;
		var steerSpeed = 1.2f*steer*rotAccel*0.5f*Time.fixedDeltaTime*driftMultiplier;
		
		//Clamp to zero
		if (velo.magnitude<0.1f) steerSpeed = 0;
		
		// steerVelo moves toward steerSpeed by at most 0.02*dt*rotSpeedMaxMultiplier per step
		// without overshooting, easing steering in and out.
		if (steerSpeed>steerVelo) {
			steerVelo+=0.02f*Time.fixedDeltaTime*rotSpeedMaxMultiplier;
			if (steerSpeed<steerVelo) steerVelo = steerSpeed;
			
		} else {
			steerVelo-=0.02f*Time.fixedDeltaTime*rotSpeedMaxMultiplier;
			if (steerSpeed>steerVelo) steerVelo = steerSpeed;
			
		}
	
		
		transform.Rotate(Vector3.up*steerVelo*157.29579f*reverse);
		
	}
	
	public void shootExplosion () {
		explo = (Transform)Instantiate(myExplo,transform.position,transform.rotation);

	}
	
	public void OnTriggerEnter (Collider other) {
		
		
		// Pickups are matched by object name: Nitro stores one charge and is removed; Mine is
		// removed, stops spin and applies a large explosion force at the car, with an upwards
		// modifier of 300 pushing it mostly upward.
		if (other.name == "Nitro") {
			hasNitro = 1;
			Destroy (other.gameObject);	
			AudioSource.PlayClipAtPoint(nitroCollectSound, transform.position, 1.0f);
		}
		else if (other.name == "Mine") {
			Destroy (other.gameObject);
			myRigidBody.angularVelocity = new Vector3 (0,0,0);
			shootExplosion();
			myRigidBody.AddExplosionForce(8000000,myRigidBody.position,500,300);
		}
	}
	
	public void OnCollisionEnter (Collision collision) {
		foreach (ContactPoint contact in collision.contacts) {
			// Only contacts on the collider named CarChassis count as body contact;
			// lastCollisionDot is 1 on level ground.
			if (contact.thisCollider.name == "CarChassis") {
				
				lastCollisionDot = Vector3.Dot(contact.normal, Vector3.up);
				onGroundBody = true;
				
				// A slow body hit arms 100 steps of self-righting; a faster one sets freephysics
				// instead.
				if (carspeed < 5.0 ) balanceCounter = 100;
				else freephysics=true;
			}
		}
		if (audioScript != null) {
			audioScript.OnCollisionEnter(collision);
		}
		
	}

	public void OnCollisionExit (Collision collision) {
		// OnCollisionStay sets the flag again for any collider still touching, not only the
		// chassis.
		onGroundBody = false;
	}
	
	public void OnCollisionStay (Collision collision) {
		onGroundBody = true;
	}
	
	public void CheckMission () {
		
	}
	public void CheckItems (bool onground) {
		// Jump spends a stored charge and starts a 100-step burn; otherwise, grounded and outside
		// the first 20 burn steps, Jump pushes the car down along its own up axis.
		if (Input.GetButton("Jump") && hasNitro>0){
			hasNitro=0;
			nitroValue = 0;
			nitroCounter = 100;
			AudioSource.PlayClipAtPoint(nitroUseSound, transform.position, 1.0f);
		}
		else if ((Input.GetButton("Jump")  && onground==true) && nitroCounter<80) {
			Vector3 upDir = transform.TransformDirection(Vector3.up);
			rigidbody.AddForceAtPosition(-upDir*150000,rigidbody.position);
		}
		// Each burn step adds 20, capped at maxNitroValue, so the boost reaches 2000 after 100
		// steps with defaults.
		if (nitroCounter>0) {
			nitroCounter-=1;
			nitroValue+=20;
			if (nitroValue>maxNitroValue) nitroValue = maxNitroValue;
			nitroParticles.enabled = true;
		} else nitroParticles.enabled=false;

	}
	
	public void FixedUpdate () {

		bool wasOnGround = false;
		// Above height 24 wasOnGround stays false, so take-offs there keep the old jump start and
		// every grounded step there is measured as a landing.
		if ( rigidbody.position.y<24.0f) wasOnGround = onGround;
		onGround = false;
	
		Vector3 velocityDirection = rigidbody.velocity.normalized;
		Vector3 carDirection = transform.TransformDirection(Vector3.forward).normalized;
		float sidewaysAngle = Vector3.Dot(velocityDirection, carDirection);
		

		dustBR.transform.position = rigidbody.position;
		
		if (onGroundBody==true) { onGround = true; balanceValue = 0.94f;}

		if (onGroundFR ) { onGround = true; balanceValue = 0.94f;}
		if (onGroundFL ) { onGround = true; balanceValue = 0.94f; }
		if (onGroundBR ) { onGround = true; balanceValue = 0.94f; }
		if (onGroundBL ) { onGround = true; balanceValue = 0.94f; }
		
		if (!onGround) { 
		
				if (carRPM <1.0) carRPM *= 1.05f;
				// Skid chains break only on the first airborne step after more than 4 grounded
				// steps.
				if (onGroundCounter>4){
					lastSkidMarkBR=-1;
					lastSkidMarkBL=-1;
				}
				
				if (wasOnGround==true) longJumpStartPos = rigidbody.position;
				dustBR.emit = false;
				
				onGroundCounter=0;
				rigidbody.drag = 0.3f; 
		}
		else {
			// Maps engineRPM so 700 gives 0 and 5700 gives 1.
			carRPM = (engineRPM-700)/5000;
			rigidbody.drag = 0.5f;
			if (!wasOnGround) {
				longJumpEndPos = rigidbody.position;
				float jumpDistance = Vector3.Distance(longJumpStartPos,longJumpEndPos);
				if (jumpDistance > longJumpDistance) longJumpDistance = jumpDistance;
			}
			onGroundCounter+=1;
		}
		
		CheckItems(onGround);

		 // Airborne, the current steering rate is frozen for the air-steer path below.
		 if (!onGround) { steerTorque = steerVelo; }
		
		if (raceState==0 ) {
		      brake = Mathf.Clamp01(Input.GetAxis("Vertical")*-1);
		      balance = Input.GetButton("Jump");

		      steer = Input.GetAxis("Horizontal");
		      motor = Mathf.Clamp01(Input.GetAxis("Vertical"));
			
				if (nitroCounter>0) motor = 1;
		    }
		else {
			if (Input.GetButton("Jump")) {
				return;
			}
			motor =0;
			steer = 0;
			brake = 0;
				
		}
		
		Vector3 upDir = transform.TransformDirection(Vector3.up);
		Vector3 sidewaysDir = transform.TransformDirection(Vector3.left);
		Vector3 forwardDir = transform.TransformDirection(Vector3.forward);
		
		carspeed = rigidbody.velocity.magnitude;
		
		if (!onGround || onGroundBody)		if (carspeed < 6.0 ) balanceCounter = 100;
		if (!onGround)	{
			// Airborne spin is damped by balanceValue, and pitch beyond 0.15 of forward y is
			// nudged toward level.
			rigidbody.angularVelocity = new Vector3(rigidbody.angularVelocity.x*balanceValue,rigidbody.angularVelocity.y*balanceValue,rigidbody.angularVelocity.z*balanceValue);
			balanceValue*=1.0008f;
			if (balanceValue>1) balanceValue = 1;
			if (forwardDir.y > 0.15f) transform.Rotate(-Vector3.left*(forwardDir.y-0.15f)*0.75f); else if (forwardDir.y < -0.15f) transform.Rotate(Vector3.left*(forwardDir.y*-1-0.15f)*0.75f);
			
			
		}
		
		
		// Counts down every step; self-righting runs only while positive and up y is under 0.5,
		// tilted past 60 degrees.
		balanceCounter-=1;
	    if (upDir.y < 0.5 && balanceCounter > 0) {
		    // Roll, pitch, then upside-down are checked in order and only the first match acts:
		    // spin stops, an upward push proportional to tilt is applied and the body is rotated
		    // back a little.
		    if (sidewaysDir.y > 0.15) {
		    	rigidbody.angularVelocity = new Vector3(0,0,0);
		    	rigidbody.AddForceAtPosition(Vector3.up*20000*sidewaysDir.y,transform.position);
		    	transform.Rotate( Vector3.forward*sidewaysDir.y);
		     	}
		    else if (sidewaysDir.y < -0.15) {
		    	rigidbody.angularVelocity = new Vector3(0,0,0);
		    	rigidbody.AddForceAtPosition(Vector3.up*20000*(sidewaysDir.y*-1),transform.position);
		    	transform.Rotate(Vector3.forward*sidewaysDir.y);
		    	}

		    else if (forwardDir.y > 0.15) {
		    	rigidbody.angularVelocity = new Vector3(0,0,0);
		    	rigidbody.AddForceAtPosition(Vector3.up*20000*forwardDir.y,transform.position);
		    	transform.Rotate(-Vector3.left*1.5f*forwardDir.y);
		     	}
		    else if (forwardDir.y < -0.15) {
		    	rigidbody.angularVelocity = new Vector3(0,0,0);
		    	rigidbody.AddForceAtPosition(Vector3.up*20000*(forwardDir.y*-1),transform.position);
		    	transform.Rotate(-Vector3.left*1.5f*forwardDir.y);
		    
		    	}
		    else if (upDir.y < -0.9) {
		    	rigidbody.angularVelocity = new Vector3(0,0,0);
		    	rigidbody.AddForceAtPosition(Vector3.up*20000*(upDir.y*-1),transform.position);
		    	transform.Rotate(-Vector3.forward*1.5f*upDir.y);
		    }
		  }
		
		int speedround = (int)rigidbody.velocity.magnitude;
		
		GUITextEngine.text = "Speed:"+speedround+"\nDir:"+sidewaysDir.y+","+upDir.y+","+forwardDir.y+"\nSteer:"+steerVelo+"\nEngineRPM:"+engineRPM+"\nOnGround:"+onGroundBody;
		GUITextEngine.text += ("\nSideWay:"+sidewaysAngle+"\nLastColl:"+lastCollisionDot+"\nBalance:"+balanceCounter);
		// Upvector 0.5 < means only one or zero wheel on ground	
		
		if (upDir.y > 0.5 && ( onGroundBR || onGroundBL || onGroundFL || onGroundFR )) HandlePhysics();
		else {
			//lazy steering while in air
			transform.Rotate(Vector3.up*steerTorque*rev*157.29579f*0.5f);
			// Runs when up y is 0.5 or less or no wheel flag is set; CalcEngine only keeps
			// engineRPM moving and its force is ignored.
			CalcEngine();
		}

   		 // Runs on every path, after motor and steer are final for this step.
   		 UpdateWheels();
	}
}
