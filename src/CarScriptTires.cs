/*
 * Passes a wheel object's collisions to the car script on its parent. OnCollisionStay sets the
 * ground flag for each wheel collider named FR, FL, BR or BL, and drives skid marks, water spray,
 * dirt and dust. OnCollisionExit clears all four flags together. When the parent has no
 * CarScript2D, only CarScript's flags are touched. The private emit helpers use the cs field that
 * OnCollisionStay fetches just before calling them.
 */
using UnityEngine;

[System.Serializable]
public class CarScriptTires : MonoBehaviour
{
	
	private CarScript2D cs;
	
	public void OnCollisionExit(Collision collision){
		cs = transform.parent.gameObject.GetComponent(typeof(CarScript2D)) as CarScript2D;
		if (cs == null){
			// The arcade truck's wheels only report the ground to its CarScript.
			CarScript car = transform.parent.gameObject.GetComponent(typeof(CarScript)) as CarScript;
			car.onGroundFR= false;
			car.onGroundFL= false;
			car.onGroundBR= false;
			car.onGroundBL= false;
			return;
		}
	    // Leaving contact copies steerVelo into steerTorque and drops every wheel flag, not only
	    // this wheel's; a later Stay sets them again.
	    cs.steerTorque = cs.steerVelo;
		
		cs.onGroundFR= false;
		cs.onGroundFL= false;
		cs.onGroundBR= false;
		cs.onGroundBL= false; 
	}

	public void OnCollisionStay(Collision collision){
		cs = transform.parent.gameObject.GetComponent(typeof(CarScript2D)) as CarScript2D;
		if (cs == null){
			CarScript car = transform.parent.gameObject.GetComponent(typeof(CarScript)) as CarScript;
			foreach(ContactPoint contact in collision.contacts){
				if (contact.thisCollider.name=="FR") car.onGroundFR=true;
				if (contact.thisCollider.name=="FL") car.onGroundFL=true;
				if (contact.thisCollider.name=="BR") car.onGroundBR=true;
				if (contact.thisCollider.name=="BL") car.onGroundBL=true;
			}
			return;
		}
		
		Vector3 carDir= this.rigidbody.velocity.normalized;
		Vector3 wheelDir= transform.TransformDirection(Vector3.forward).normalized;
		// Dot of the wheel rigidbody's normalized velocity with the wheel's forward axis: 1 when
		// rolling straight, about 0.985 in a 10 degree slide and -1 when reversing straight.
		float moveDir= Vector3.Dot(carDir, wheelDir);


		
		foreach(ContactPoint contact in collision.contacts){
			if (contact.thisCollider.name=="FR") cs.onGroundFR=true;
			if (contact.thisCollider.name=="FL") cs.onGroundFL=true;
			if (contact.thisCollider.name=="BR"){ 
				cs.onGroundBR=true;
				// Under 0.99 counts as skidding and lays a mark on Terrain; otherwise
				// lastSkidMarkBR becomes -1, so the next AddSkidMark call gets -1 as its previous
				// index.
				if(moveDir<.99F){
					if (contact.otherCollider.name=="Terrain"){ this.emitSkidMarkRight(contact);  }
				}
				else { cs.lastSkidMarkBR=-1; }
			}
			
			if (contact.thisCollider.name=="BL") { 
				cs.onGroundBL=true;	
				if(moveDir<.99F){
					if (contact.otherCollider.name=="Terrain") { this.emitSkidMarkLeft(contact); }
				}
				else { cs.lastSkidMarkBL=-1; }
			}
			
			// Runs for every contact whatever the wheel; more than two units below waterLevel
			// turns the waterBR spray on.
			if(transform.position.y<cs.waterLevel-2){
				cs.waterBR.emit=true;
			}	
			else {
				cs.waterBR.emit=false;
				if (contact.otherCollider.name=="Terrain") {
					this.emitDirtParticles(contact);
					this.emitDustParticles(contact);	
				}
			}	
		}
		
			
			
	}
	
	private void emitDustParticles(ContactPoint contact){
			if(this.rigidbody.velocity.magnitude>3){
				cs.dustBR.transform.position=contact.point;
				// For example, maxEmission 60 at 0.02 s per frame gives 1.2, which truncates to
				// one particle.
				cs.dustBR.Emit((int)(cs.dustBR.maxEmission * Time.deltaTime));
			}	
	}
	
	private void emitDirtParticles(ContactPoint contact){
		if(cs.motor>0){//only emit dirt when accelerating
			if(this.rigidbody.velocity.magnitude>3){
				cs.dirtBR.transform.position=contact.point;
				cs.dirtBR.Emit((int)(cs.dirtBR.maxEmission * Time.deltaTime));
			}	
		}//if motor > 0
	}	
				
	private void emitSkidMarkRight(ContactPoint contact){
		// Lifts the mark 0.1 units off the surface along the contact normal and keeps the returned
		// index for the next call.
		cs.lastSkidMarkBR=cs.skidmarks.AddSkidMark(contact.point + contact.normal * 1/10, contact.normal, 0.2f, cs.lastSkidMarkBR);
	
	}
	
	private void emitSkidMarkLeft(ContactPoint contact){
		cs.lastSkidMarkBL=cs.skidmarks.AddSkidMark(contact.point + contact.normal * 1/10, contact.normal, 0.2f, cs.lastSkidMarkBL);
	}
	


	
}
