/*
 * Rescales a particle emitter each frame from CarScript2D engine state. Below carspeed 20 with RPM
 * above minRPM, half of maxRPM and a base of 10 give 25, which nitro doubles; otherwise emission
 * is half the base.
 */
using UnityEngine;

[System.Serializable]
public class DirtParticleScript : MonoBehaviour
{
		public CarScript2D car;
		private float baseEmission;
		private float emission;
	
		public void Start(){
			baseEmission = (particleEmitter.maxEmission);
			emission = baseEmission;
		}
	
	
	
		public void Update(){
			if(car.carspeed<20 && car.engineRPM>car.minRPM){
				emission = (car.engineRPM/car.maxRPM)*baseEmission*5;
				if(car.nitroValue>0){ emission*=2; }
			}
			else { emission = (baseEmission*0.5F); }
			particleEmitter.maxEmission = emission;
			particleEmitter.minEmission = emission*0.5F;
		}
}
