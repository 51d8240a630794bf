/*
 * Runs the player's checkpoint race. Start turns worldObjects into checkpoints, with only the
 * first shown active. Each physics step, FixedUpdate hands the current checkpoint to the player's
 * CarScript2D and the CameraMain, and advances the timers unless GameStateScript reports a
 * countdown. When the player comes within maximumDistance, the next checkpoint is activated, and
 * at the last one GameOver counts a lap. GameOver then asks CarScript2D.raceEnd for the new
 * raceState. LateUpdate points a smoothed compass at the active checkpoint.
 */
using UnityEngine;

[System.Serializable]
public class CheckPoint {
	public GUITexture gui;
	public GameObject obj;
}

[System.Serializable]
public class CheckPoints : MonoBehaviour{
	public GameObject[] worldObjects;
	public Transform worldPlayer;
	public Transform worldCompass;
	public Transform worldCamera;
	
	public GUIText GUITime;
	
	public float maximumDistance = 8;
	public float guiGfxSize = 16;
	public int lapAmount = 2;
	public int currentLap = 0;
	public GUITexture guiGfxCheckPoint;
	public Material materialActive;
	public Material materialInactive;
	public GameObject gameState;

	
	CheckPoint[] checkPoints;
	int activeCheckPoint = 0;
	float trackTime = 0;
	float trackTimeBest = -1;
	float trackTimeLast = -1;
	float totalTime = 0;
	int raceState = 0;
	GUIText GUITimeInstance;
	
	Vector3 compassRot;
	
	public int tryReset(){
		// A reset is accepted only just after the first checkpoint is passed; it returns 1 on
		// reset and 0 otherwise.
		if(activeCheckPoint == 1){
			totalTime = 0;
			trackTime = 0;
			currentLap = 0;
			return 1;
		}
		else return 0;
	}
	
	public void GameOver(){
		// Once raceState is nonzero, the race is over and later calls do nothing.
		if(raceState != 0) return;
		currentLap++;
		CarScript2D scriptCarScript = (CarScript2D)worldPlayer.GetComponent("CarScript2D");
		raceState = scriptCarScript.raceEnd(currentLap, totalTime);
		// A raceState of 2 turns on the camera's grayscale effect.
		if(raceState == 2) {
			GrayscaleEffect effect = (GrayscaleEffect)worldCamera.GetComponent(typeof(GrayscaleEffect));
			if (effect != null) effect.enabled = true;
		}
			
		activeCheckPoint = 0;	
		checkPoints[0].obj.renderer.material = materialActive;
		trackTimeLast = 	trackTime;
		// A negative best time means none has been set yet, so the first finished lap always
		// becomes the best.
		if(trackTime < trackTimeBest || trackTimeBest < 0) trackTimeBest = trackTime;
		trackTime = 0;
			
	}
	
	public void FixedUpdate () {
		CheckPoint checkPoint =  checkPoints[activeCheckPoint];
		// A destroyed checkpoint object, or a race that has already ended, routes to GameOver.
		if ((checkPoint.obj == null) || (raceState != 0)) GameOver() ; else {
		//update checkpoint information in other scripts
			CarScript2D scriptCarScript = (CarScript2D)worldPlayer.GetComponent("CarScript2D");
			
			
			scriptCarScript.setCheckPoint(checkPoint.obj.transform);
			CameraMain scriptCamera = (CameraMain)worldCamera.GetComponent("CameraMain");
			scriptCamera.setCheckPoint(checkPoint.obj.transform);
		
			GameStateScript gss = (GameStateScript)gameState.GetComponent("GameStateScript");
		
			if (!gss.isInStartCountdown()){
				trackTime += Time.fixedDeltaTime;
				totalTime +=  Time.fixedDeltaTime;
			}
			
			gss.currentTime = totalTime;
		
			//calc current distance to object
			float distance = Vector3.Distance(checkPoint.obj.transform.position, worldPlayer.position);
			if(distance < maximumDistance) {
				checkPoint.obj.renderer.material = materialInactive; 
				
				if(activeCheckPoint < checkPoints.Length-1) {
					//we're not finished yet. Active next checkpoint
					activeCheckPoint++;
					gss.checkPointEntered(0);
					checkPoints[activeCheckPoint].obj.renderer.material = materialActive;
				}
				else GameOver();	
			}
		}
	}
	
	public void LateUpdate () {
		if(worldCompass) {
			Vector3 dir = checkPoints[activeCheckPoint].obj.transform.position - worldPlayer.position;
			dir.y = 0;
			// Exponential smoothing keeps 92% of the old direction and adds 8% of the new one each
			// frame.
			compassRot *= 0.92f;
			compassRot += dir.normalized * 0.08f;			
			worldCompass.rotation = Quaternion.LookRotation(compassRot);
			worldCompass.position = worldCamera.position;
			// The compass sits 2 units ahead of the camera and 0.5 units below it.
			worldCompass.position = worldCompass.position + worldCamera.forward * 2;
			worldCompass.position = worldCompass.position - (worldCamera.up * 0.5f);
		}
	}
	
	public void Start() {
		activeCheckPoint = 0;
	
		//retrieve all objects connected
		int arraySize = worldObjects.Length;
		
		//initialize array
		checkPoints = new CheckPoint[arraySize];
	
		//initial variables
		int numberScreenHorizontal = (int)(Screen.width / guiGfxSize);
		float xGui = 1.0f/guiGfxSize;
		float currentX = 1.0f - arraySize*xGui;
	
		//copy objects to array
		for(int i = 0; i < arraySize; i++) {
			checkPoints[i] = new CheckPoint();
			checkPoints[i].obj = worldObjects[i];
			checkPoints[i].obj.renderer.material = materialInactive;
			currentX += xGui;
		}
		
		checkPoints[0].obj.renderer.material = materialActive;
	}
	
	public void Main () {}
}
