/*
 * Each physics step keeps the player's CarScript nitro at 1000 with its counter at 100.
 */
using UnityEngine;

[System.Serializable]
public class ContinuousNitro : MonoBehaviour{
	public Transform worldPlayer;
	
	CarScript carScript;
	
	public void Start(){
		carScript = (CarScript)worldPlayer.GetComponent("CarScript");
	}
	
	public void FixedUpdate(){
		carScript.maxNitroValue = 1000;
		carScript.nitroCounter = 100;
	}

	public void Main () {}
}
