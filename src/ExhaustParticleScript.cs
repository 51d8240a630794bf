/*
 * Sets emission to the base scaled by engineRPM/maxRPM, doubled with nitro, with the minimum at
 * 20%: base 10 at full RPM gives 10 and 2.
 */
using UnityEngine;

[System.Serializable]
public class ExhaustParticleScript : MonoBehaviour
{
		public CarScript2D car;
		private float baseEmission;
		private float emission;
	
		public void Start(){
			baseEmission = (particleEmitter.maxEmission);
			emission = baseEmission;
		}
	
	
	
		public void Update(){
				emission = (car.engineRPM/car.maxRPM)*baseEmission;
				if(car.nitroValue>0){ emission=emission*2; }
				particleEmitter.maxEmission = emission;
				particleEmitter.minEmission = emission*0.2F;
		}
}
