/*
 * Sets emission each frame to the base scaled by engineRPM/maxRPM plus carspeed/8. Braking
 * replaces this with base*carspeed/20, e.g. 10*40/20 = 20, and nitro doubles either value.
 */
using UnityEngine;

[System.Serializable]
public class DustParticleScript : MonoBehaviour
{
		public CarScript2D car;
		private float baseEmission;
		private float emission;
	
		public void Start(){
			baseEmission = (particleEmitter.maxEmission);
			emission = baseEmission;
		}
	
	
	
		public void Update(){
				emission=(car.engineRPM/car.maxRPM)*baseEmission+(car.carspeed/8);
				if(car.braking==true){ emission=(baseEmission*car.carspeed)/20; }
				if(car.nitroValue>0){ emission*=2; }
				particleEmitter.maxEmission = emission;
				particleEmitter.minEmission = emission*0.5F;
		}
}
