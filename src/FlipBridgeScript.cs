using UnityEngine;

/// <summary>
/// Because flipPhase is added to the time before flipSpeed scales it, it shifts the swing in
/// seconds. Bridges with different phases swing out of step.
/// </summary>
[System.Serializable]
public class FlipBridgeScript : MonoBehaviour
{
	//creates the adjustable paramters for the motion
	public float flipSpeed;
	public float flipAmount;
	public Vector3 flipMult = new Vector3(0,0,1);
	public float flipPhase;
	
	//Main loop
	public void FixedUpdate()
	{
		//creates the float that will be passed into the quaternion
		float normAmount = Mathf.Sin(flipSpeed*(Time.timeSinceLevelLoad+flipPhase))*flipAmount;
		
		//sets values for the rotation based on the inputs
		Quaternion rotation = transform.localRotation;
		rotation.x = flipMult.x*normAmount;
		transform.localRotation = rotation;
		rotation = transform.localRotation;
		rotation.y = flipMult.y*normAmount;
		transform.localRotation = rotation;
		rotation = transform.localRotation;
		rotation.z = flipMult.z*normAmount;
		transform.localRotation = rotation;
	}
}
