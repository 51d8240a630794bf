/*
 * Runs on a child of a CarScriptAI car and turns that child's collision contacts into the parent's
 * ground flags. Contacts on colliders named FR, FL, BR and BL set the matching wheel flag only
 * when the contact normal is nearly perpendicular to this object's forward axis. The CarChassis
 * collider sets the body flag. Leaving any contact clears all four wheel flags together and
 * latches the parent's current turning rate for airborne yaw.
 */
using UnityEngine;

[System.Serializable]
public class CarScriptAITires : MonoBehaviour{
	public void OnCollisionEnter(Collision collision) {
		// The parent's CarScriptAI is looked up again in every callback.
		CarScriptAI carScript = (CarScriptAI)transform.parent.gameObject.GetComponent(typeof(CarScriptAI));
		for(int i = 0; i < collision.contacts.Length; i++){
			if(collision.contacts[i].thisCollider.name == "CarChassis"){
				carScript.onGroundBody = true;
			}
		}
	}
	public void OnCollisionExit(Collision collision) {
		CarScriptAI carScript = (CarScriptAI)transform.parent.gameObject.GetComponent(typeof(CarScriptAI));
		// The parent keeps turning in the air at this latched rate.
		carScript.steerTorque = carScript.steerVelo;
		carScript.onGroundFR = false;
		carScript.onGroundFL = false;
		carScript.onGroundBR = false;
		carScript.onGroundBL = false;
	}
	
	public void OnCollisionStay(Collision collision) {
		CarScriptAI carScript = (CarScriptAI)transform.parent.gameObject.GetComponent(typeof(CarScriptAI));
		Vector3 wheelForward = transform.TransformDirection(Vector3.forward).normalized; 
		float collDot;
		
		for(int i = 0; i < collision.contacts.Length; i++){
			if(collision.contacts[i].thisCollider.name == "FR"){
				collDot = Vector3.Dot(collision.contacts[i].normal, wheelForward);
				// A normal-to-forward dot between -0.3 and 0.3 means the surface is roughly beside
				// the wheel's rolling direction, not a wall ahead or behind.
				if(collDot < 0.3f && collDot > -0.3f) carScript.onGroundFR = true;

				
			}else if(collision.contacts[i].thisCollider.name == "FL") {
				collDot = Vector3.Dot(collision.contacts[i].normal, wheelForward);
				if(collDot < 0.3f && collDot > -0.3f)carScript.onGroundFL = true;
			}else if(collision.contacts[i].thisCollider.name == "CarChassis") carScript.onGroundBody = true;
			else {
				if(collision.contacts[i].thisCollider.name ==   "BR") {
					collDot = Vector3.Dot(collision.contacts[i].normal, wheelForward);
					if(collDot < 0.3f && collDot > -0.3f)carScript.onGroundBR = true;
				} 
				if(collision.contacts[i].thisCollider.name == "BL"){
					collDot = Vector3.Dot(collision.contacts[i].normal, wheelForward);
					if(collDot < 0.3f && collDot > -0.3f)carScript.onGroundBL = true;
				} 
			}
		}
		
	}
	
	public void Main () {}
}
