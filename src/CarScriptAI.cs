/*
 * Drives a computer-controlled car, with the motion kept to one plane. FixedUpdate turns contact
 * flags into onGround, runs handleAI to set the throttle, and applies self-righting. It then runs
 * HandlePhysics when a wheel touches, or free-air turning and engine revving otherwise, and last
 * restores each body's starting z. The collision callbacks here and in CarScriptAITires set the
 * flags that FixedUpdate reads. Start must run first: it builds the wheel data and records the
 * starting positions that FixedUpdate restores.
 */
using UnityEngine;

[System.Serializable]
public class CarScriptAI : MonoBehaviour{
	//Car properties
	public float AIMaxSpeed = 1;
	public float AIMaxSpeedSteer = 1;
	public float maxCornerAccel = 10;
	public float maxBrakeAccel = 10;
	public float cogY = 0;
	public float minRPM = 700;
	public float maxRPM = 6000;
	public float maxTorque = 400;
	public float shiftDownRPM = 2500;
	public float shiftUpRPM = 5500;
	/// <summary>
	/// Index 0 is the negative reverse ratio and gear indexes this array directly, so forward gears
	/// start at 1.
	/// </summary>
	public float[] gearRatios = new float[] {-2.66f, 2.66f, 1.78f, 1.30f, 1.00f};
	public float finalDriveRatio = 3.4f;
	public float handlingTendency = 0.7f;
	public Transform wheelFR;
	public Transform wheelFL;
	public Transform wheelBR;
	public Transform wheelBL;

	public Transform stringF;
 	public Transform stringB;
 	
 	public Collider collFR;
 	public Collider collFL;
 	public Collider collBR;
 	public Collider collBL;
 	
 	public float suspensionDistance = 0.4f;
	public float springs = 1000;
	public float dampers = 200;
	public float wheelRadius = 3;

	//runtime variables
	bool queryUserInput = true;
	float engineRPM;
	public float steerVelo = 0;
	public float steerTorque = 0;
	float brake = 0;
	float handbrake = 0;
	float steer = 0;
	public float motor = 0;
	public bool onGround = false;
	public bool onGroundBody = false;
    public bool onGroundFR = false;
	public bool onGroundFL = false;
	public bool onGroundBR = false;
	public bool onGroundBL = false;
	float cornerSlip = 0;
	float driveSlip = 0;
	float wheelRPM;
	int gear = 1;

	bool balance = false;
	public int balanceCounter = 0;
 
    WheelData[] wheels;
    float wheelY = 0;
    float rev = 0;
    
    public float carspeed = 0;
 	public float lastCollisionDot = 1;
    
    Rigidbody myRigidBody;
    
    int currentLap = 0;
	public int raceState = 0;
	float totalTime = 0;
	public GameObject[] checkPoints;
	public int activeCheckPoint = 0;
	public GameObject gameState;
	public int playerId;
	
	public Rigidbody rigidBR;
	public Rigidbody rigidBL;
	public Rigidbody rigidFR;
	public Rigidbody rigidFL;
	
	public Vector3 posBR;
	public Vector3 posBL;
	public Vector3 posFR;
	public Vector3 posFL;
	public Vector3 posRigid;
	
	public Quaternion stringForigRot;
	public Quaternion stringBorigRot;
	
	public float nitroValue = 0;
	public int nitroCounter = 0;
	Transform explo;
	
	public float balanceValue = 0.94f;
	public int onGroundCounter = 0;
	
	public void Start(){
		// Wheel order is FL, FR, BL, BR: the front pair steers up to 30 degrees, and the back pair
		// is powered and handbraked.
		wheels = new WheelData[4];
		for (int c = 0; c < 4; c++) wheels[c] = new WheelData();
		
		wheels[0].graphic = wheelFL;
		wheels[1].graphic = wheelFR;
		wheels[2].graphic = wheelBL;
		wheels[3].graphic = wheelBR;
		
		wheels[0].maxSteerAngle = 30;
		wheels[1].maxSteerAngle = 30;
		wheels[2].powered = true;
		wheels[3].powered = true;
		wheels[2].handbraked = true;
		wheels[3].handbraked = true;
		foreach (WheelData w in wheels){
			if (w.graphic == null) Debug.Log("You need to assign all four wheels for the car script!");
			if (! w.graphic.transform.IsChildOf(transform)) Debug.Log("Wheels need to be children of the Object with the car script");
			w.originalRotation = w.graphic.localRotation;
		}
		
		wheelY = wheels[0].graphic.localPosition.y;
			
		// Only the vertical part of the centre of mass is moved, to cogY; x and z stay as the
		// rigidbody computed them.
		Vector3 centerOfMass = rigidbody.centerOfMass;
		centerOfMass.y = cogY;
		rigidbody.centerOfMass = centerOfMass;
		gear = 1;
		myRigidBody = rigidbody;
		
		// These starting positions are what FixedUpdate copies z back from on every step.
		posBR = rigidBR.transform.position;
		posBL = rigidBL.transform.position;
		posFR = rigidFR.transform.position;
		posFL = rigidFL.transform.position;
		posRigid = rigidbody.position;
	}
	
	public void UpdateWheels(){
		// Handbrake slip grows with speed and is capped at 1: handbrake 1 at 5 units/s gives 0.5,
		// and at 20 units/s gives 1.
		float handbrakeSlip = handbrake * rigidbody.velocity.magnitude * 0.1f;
		if (handbrakeSlip > 1) handbrakeSlip = 1;
		float totalSlip = 0f;
		foreach (WheelData w in wheels){
		 	// Turns wheelRPM into degrees for one fixed step, signed by rev: wheelRPM 300 is 5
		 	// rev/s, which is 1800 deg/s, or 36 degrees at a 0.02 s step; Repeat keeps the value
		 	// in [0, 360).
		 	w.rotation = wheelRPM/60 * rev * 360 *  Time.fixedDeltaTime;
			w.rotation = Mathf.Repeat(w.rotation, 360); 
			if(raceState == 0) w.graphic.Rotate(Vector3.up * w.rotation);
			// Each wheel's slip is the corner slip, plus drive slip if powered, plus handbrake
			// slip if handbraked.
			float slipi = cornerSlip + (!w.powered ? 0 : driveSlip)  + (!w.handbraked ? 0 : handbrakeSlip);
			totalSlip += slipi;
		}
		totalSlip /= wheels.Length;
		
	}
	
	public void initStrings(){
		if (stringB != null)  stringBorigRot = stringB.rotation;
		if (stringF != null)  stringForigRot = stringF.rotation;
	}
	
	/// <summary>
	/// Only forward gears shift, so reverse (gear 0) stays put; the upshift stops at the last index
	/// and the downshift stops at gear 1.
	/// </summary>
	public void AutomaticTransmission(){
		if (gear > 0){
			if (engineRPM > shiftUpRPM && gear < gearRatios.Length - 1) gear++;
			if (engineRPM < shiftDownRPM && gear > 1) gear--;
		} 
	}
	
	/// <summary>
	/// Returns the drive torque for this step. Any brake or handbrake over 0.1 cuts the throttle
	/// first.
	/// </summary>
	public float CalcEngine(){
		if ((brake + handbrake) > 0.1f) motor = 0;
		if (! onGround){
			// Airborne, the engine revs freely at (motor - 0.3) * 25000 rpm per second: at a 0.02
			// s step, full throttle adds 350 rpm and no throttle loses 150 rpm.
			engineRPM += (motor - 0.3f) * 25000f * Time.deltaTime;
			engineRPM = Mathf.Clamp(engineRPM, minRPM, maxRPM);
			return 0;
		}
	
		// The shift decision uses the previous step's engineRPM, because the new value is computed
		// just below.
		AutomaticTransmission();
		
		// On the ground, rpm is locked to wheel speed: wheelRPM 300 in gear 1 gives 300 * 2.66 *
		// 3.4 = 2713 rpm. Reverse's negative ratio makes this negative, and the next line lifts it
		// to minRPM.
		engineRPM = wheelRPM * gearRatios[gear] *finalDriveRatio;
		if (engineRPM < minRPM) engineRPM = minRPM;
		
		if (engineRPM < maxRPM){
			// The curve is 1 - x²/2 with x = 2*rpm/maxRPM - 1. It peaks at 1 at half of maxRPM and
			// is about 0.71 at 700 of 6000 rpm.
			float torqueCurve = 2 * (engineRPM/maxRPM) - 1;
			torqueCurve *= -torqueCurve;
			torqueCurve += 2; 
			torqueCurve *= 0.5f;
			// Gear 1 gives 2.66 * 3.4 / 3 ≈ 3.01. In reverse this is negative, so the torque
			// pushes backwards.
			float potential = gearRatios[gear] * finalDriveRatio / wheelRadius;
			float torque = motor * maxTorque * torqueCurve * potential;
  			return torque;
		}
		else return 0;
	}
	
	public void HandlePhysics(){
		
		Vector3 velo = rigidbody.velocity;
		// Wheel rpm is simply speed * 30.
		wheelRPM = velo.magnitude * 60 * 0.5f;
		// Yaw spin is zeroed because yaw is set directly by transform.Rotate at the end of this
		// method.
		rigidbody.angularVelocity = new Vector3(rigidbody.angularVelocity.x, 0, rigidbody.angularVelocity.z);		

		//compute ideal direction of travel and actual direction of travel
		Vector3 idealVelo = transform.TransformDirection(Vector3.forward);
		idealVelo = Vector3.Normalize(new Vector3(idealVelo.x, 0, idealVelo.z));
		
		Vector3 currentVelo = new Vector3(velo.x, 0, velo.z);

		
		//compute angle between ideal direction and actual direction of travel
		//and rotate ideal direction by that amount;
		float veloAngle = Vector3.Dot(currentVelo, idealVelo);

		// rev is +1 when moving along the facing and -1 when moving against it. Mathf.Sign gives
		// +1 for zero.
		rev = Mathf.Sign(veloAngle);
		float isGoingReverse = 1;
		
	    // Holding brake while rolling backwards or nearly stopped (horizontal speed under about
	    // 0.32) selects reverse.
	    if (rev < 0 || currentVelo.sqrMagnitude < 0.1f) if (brake > 0.1f) gear = 0;
		
		if (gear == 0){
			float crossBreakMotor = brake;
			// In reverse the inputs swap: the brake input drives at half strength and the throttle
			// brakes. isGoingReverse then flips the ideal direction and the turning.
			brake = motor;
			motor = crossBreakMotor * 0.5f;
			isGoingReverse = isGoingReverse * -1;

			// After the swap, brake holds the throttle, so throttle while rolling forward or
			// stopped returns to gear 1.
			if (rev > 0  || currentVelo.sqrMagnitude < 0.1f) if (brake > 0.1f) gear = 1;
		}
		
		
		// Opposes horizontal motion with a deceleration of brake * maxBrakeAccel; the force is
		// doubled when applied.
		Vector3 brakeForce = - currentVelo.normalized*brake*rigidbody.mass*maxBrakeAccel;
		
		idealVelo*= currentVelo.magnitude;
		// The ideal velocity has the current speed along the facing, turned by steer * 30 degrees.
		idealVelo = Quaternion.AngleAxis(steer*30, Vector3.up) * idealVelo;
		idealVelo *= isGoingReverse;
		
		
		
		
		//calculate correction amount, if needed and apply it to car rigidobody
		float steeringDif = (currentVelo-idealVelo).magnitude;
		float correctionAmount = maxCornerAccel;
		// The pull toward the ideal velocity is capped at maxCornerAccel per unit mass: a
		// difference of 4 pulls by 4, and a difference of 25 pulls by 10.
		if (correctionAmount > steeringDif) correctionAmount = steeringDif;
		Vector3 correctionForce = -(currentVelo-idealVelo).normalized*correctionAmount * rigidbody.mass;
		
		//show the wheels spinning if they need to spin
		cornerSlip = Mathf.Pow((correctionAmount/maxCornerAccel),3);
        
        //approximate angle of difference
        float angleOfDif = Vector3.Dot(Vector3.Normalize(currentVelo), Vector3.Normalize(idealVelo));
        
        
        float speedPositive = rigidbody.velocity.magnitude;
   		// The cosine is divided by half the speed and then clamped to [0.01, 2]. A cosine of 1 at
   		// speed 10 gives 0.2, and at speed 0.5 it would give 4, clamped to 2. Zero vectors
   		// normalize to zero, so their dot of 0 ends at 0.01.
   		if (speedPositive > 0) angleOfDif = angleOfDif / (speedPositive*0.5f);
   		
   		if (angleOfDif > 2) angleOfDif = 2;
        if (angleOfDif < 0.01f) angleOfDif = 0.01f;
  		
		
  		//run motor engine
  		float addedForce = CalcEngine();
  		if (nitroCounter > 0) addedForce += nitroValue;
  		
  		//if traction big, add pull forward force
  		idealVelo = Vector3.Normalize(new Vector3(idealVelo.x, 0, idealVelo.z));

		// Drive along the steered facing, braking and sideways correction are summed and applied
		// as one force at the car's origin.
		rigidbody.AddForceAtPosition(idealVelo*addedForce*200 + brakeForce*2 + correctionForce*angleOfDif*80, transform.position);
  		
  		//calc stear amount
		float trModifier = 1 + handbrake*4;
		
		// Sets how fast steerVelo moves toward its target, faster at low speed: 16 at rest and 2
		// at speed 7. A full handbrake multiplies it by 5.
		float turnMul = ((15 / (2 * rigidbody.velocity.magnitude + 1) +1)) * trModifier;
		float handlingNerf = (1 - handlingTendency*cornerSlip);
		float turnVeloChange = 2 * Time.fixedDeltaTime * trModifier * handlingNerf;
		
		
		float speedDiff = rigidbody.velocity.magnitude*0.05f;
		// Below speed 20 the factor is speed * 0.1 instead of speed * 0.05, so both give 1.0 at
		// speed 20.
		if (speedDiff < 1) speedDiff = rigidbody.velocity.magnitude*0.1f;
		float turnAngAdd = 1.2f * steer * speedDiff * 0.5f * Time.fixedDeltaTime * trModifier;
		
		//last line make steering soft when at zero speed
		if (rigidbody.velocity.magnitude < 0.1f) turnAngAdd = 0;

		//change actual rotating
		if (turnAngAdd > steerVelo) {
			// steerVelo steps toward turnAngAdd by 0.02 * dt * turnMul without overshooting it.
			steerVelo += 0.02f * Time.fixedDeltaTime * turnMul;
			if (turnAngAdd < steerVelo) steerVelo = turnAngAdd;
		}
		
		else {
			steerVelo -= 0.02f * Time.fixedDeltaTime * turnMul;
			if (turnAngAdd > steerVelo) steerVelo = turnAngAdd;
		}
  		
  		// Yaw is applied directly in degrees with a fixed scale, mirrored in reverse.
  		transform.Rotate(Vector3.up * steerVelo * 157.29579f * isGoingReverse);
  		
	}
	
	public void shootExplosion(){
	}
	
	public void OnTriggerEnter(Collider other){
		if(other.name == "Nitro"){
		}
		if(other.name == "Mine"){
			// A mine is removed, spin is cleared, and an explosion centred on the car's own
			// position throws it upward.
			Object.DestroyObject(other.gameObject);
			rigidbody.angularVelocity = new Vector3(0, 0, 0);
			rigidbody.AddExplosionForce(8000000, myRigidBody.position, 500, 300);
		}
	}
	
	public void OnCollisionEnter(Collision collision) {
		for(int i = 0; i < collision.contacts.Length; i++){
			// Only contacts on the collider named CarChassis count here. They store how upright
			// the contact normal is (1 means flat ground) and arm 100 steps of self-righting.
			if(collision.contacts[i].thisCollider.name == "CarChassis"){
				lastCollisionDot = Vector3.Dot(collision.contacts[i].normal, Vector3.up);
				onGroundBody = true;
				balanceCounter = 100;
			}
		}
	}
	
	public void OnCollisionStay(Collision collision){
		onGroundBody = true;
		for(int i = 0; i < collision.contacts.Length; i++){
			// Any lingering contact marks the body grounded, and lastCollisionDot keeps the last
			// contact's value.
			lastCollisionDot = Vector3.Dot(collision.contacts[i].normal, Vector3.up);
		}
	}
	
	public void OnCollisionExit(Collision collision){
		onGroundBody = false;
	}
	
	public void CheckMission(){
	}
	
	public void CheckItems(){
	}
	
	public void handleAI() {
	
	
		// An AIMaxSpeed of 0 turns the AI off and leaves motor as it was.
		if (AIMaxSpeed == 0) return;
		if(raceState != 0) motor = 0;
		else {
			motor = AIMaxSpeed;
			Transform target;
			if(checkPoints.Length == 0){
				CameraMain myCam = (CameraMain)FindObjectOfType(typeof(CameraMain));
				// With no checkpoints, the target is the body object of the scene's CameraMain.
				target = myCam.body.transform;
			}
			else target = checkPoints[activeCheckPoint].transform;
			float distance = Vector3.Distance(transform.position, target.position);
			// Within 24 units the next checkpoint becomes the target on the following step.
			if(distance < 24) activeCheckPoint++;
			if (checkPoints.Length > 0 && activeCheckPoint >= checkPoints.Length){
				currentLap++;
				activeCheckPoint = 0;
				// Passing the last checkpoint ends the race for this AI; afterwards handleAI sets
				// motor to 0. An AI with no checkpoints chases the camera's body and never ends.
				raceState = 2;
			}
		}
	}

	
	public void FixedUpdate() {
		
		onGround = false;
		
		// Contact by the body or by any wheel counts as grounded, and each such contact resets the
		// air damping to 0.94.
		if(onGroundBody == true) {
			onGround = true;
			balanceValue = 0.94f;
		}
		if(onGroundFR) {
			onGround = true;
			balanceValue = 0.94f;
		}
		if(onGroundFL) {
			onGround = true;
			balanceValue = 0.94f;
		}
		if(onGroundBR){
			onGround = true;
			balanceValue = 0.94f;
		}
		if(onGroundBL){
			onGround = true;
			balanceValue = 0.94f;			
		}
		if(!onGround) {
			onGroundCounter = 0;
			rigidbody.drag = 0.3f;
			
		}
		else {
			rigidbody.drag = 0.5f;
			// onGroundCounter counts consecutive grounded steps and returns to 0 in the air.
			onGroundCounter++;
		}
		
		
		// In the air, the last ground turning rate is latched so the car keeps yawing at half that
		// rate.
		if (! onGround) steerTorque = steerVelo;
		totalTime += Time.fixedDeltaTime;
		handleAI();
		Vector3 upvector = transform.TransformDirection(Vector3.up);
		Vector3 leftvector = transform.TransformDirection(Vector3.left);
		Vector3 forwardvector = transform.TransformDirection(Vector3.forward);
		carspeed = rigidbody.velocity.magnitude;
		// Being slow (under 2) while airborne or touching by the body keeps self-righting armed.
		if(!onGround || onGroundBody) if(carspeed < 2)balanceCounter = 100;
		if(!onGround) {
			rigidbody.angularVelocity = new Vector3(rigidbody.angularVelocity.x * balanceValue, rigidbody.angularVelocity.y * balanceValue , rigidbody.angularVelocity.z * balanceValue); 
			// Air damping fades: spin is multiplied by balanceValue each step, and balanceValue
			// grows 0.08% per step. Starting at 0.94, it reaches 1 after about 78 steps.
			balanceValue *= 1.0008f;
			if(balanceValue> 1) balanceValue = 1;
		} 
		
		balanceCounter--;
		// The else chain below belongs to the inner if, so every case needs armed self-righting
		// and a contact normal within about 60 degrees of up. Roll is checked before pitch, and
		// upside-down is checked last. Each case clears spin, lifts the car and turns it 1.5
		// degrees.
		if(lastCollisionDot > 0.5f && balanceCounter > 0 ) if(leftvector.y > 0.15f) {
			rigidbody.angularVelocity = new Vector3(0, 0, 0);
			rigidbody.AddForceAtPosition(Vector3.up * 20000, transform.position);
			transform.Rotate(Vector3.forward *1.5f);
		}
		else if(leftvector.y < -0.15f){
			rigidbody.angularVelocity = new Vector3(0, 0, 0);
			rigidbody.AddForceAtPosition(Vector3.up * 20000, transform.position);
			transform.Rotate(-Vector3.forward *1.5f);
		}else if(forwardvector.y > 0.15f) {
			rigidbody.angularVelocity = new Vector3(0, 0, 0);
			rigidbody.AddForceAtPosition(Vector3.up * 20000, transform.position);
			transform.Rotate(-Vector3.left *1.5f);
			
		}
		else if(forwardvector.y < -0.15f){
			rigidbody.angularVelocity = new Vector3(0, 0, 0);
			rigidbody.AddForceAtPosition(Vector3.up * 20000, transform.position);
			transform.Rotate(Vector3.left *1.5f);
		}
		else if(upvector.y < -0.9f ) {
			rigidbody.angularVelocity = new Vector3(0, 0, 0);
			rigidbody.AddForceAtPosition(Vector3.up * 20000, transform.position);
			transform.Rotate(Vector3.forward *1.5f);
		}
		
		// Driving physics needs a wheel contact; body contact alone only revs the engine, and the
		// torque returned is discarded.
		if(onGroundBR || onGroundBL || onGroundFL || onGroundFR) HandlePhysics();
		else{
			transform.Rotate(Vector3.up * steerTorque * 157.29579f * 0.5f);
			CalcEngine();
		} 	
		UpdateWheels();	
		Vector3 position = rigidbody.transform.position;
		// Each step the car and its four wheel bodies get their starting z back, which keeps
		// motion in one plane.
		position.z = posRigid.z;
		rigidbody.transform.position = position;
		position = rigidBR.transform.position;
		position.z = posBR.z;
		rigidBR.transform.position = position;
		position = rigidBL.transform.position;
		position.z = posBL.z;
		rigidBL.transform.position = position;
		position = rigidFR.transform.position;
		position.z = posFR.z;
		rigidFR.transform.position = position;
		position = rigidFL.transform.position;
		position.z = posFL.z;
		rigidFL.transform.position = position;

	}
	
	public void Main () {}
}
