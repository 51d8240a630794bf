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
		float NormAmount = Mathf.Sin(flipSpeed*(Time.timeSinceLevelLoad+flipPhase))*flipAmount;
		
		//sets values for the rotation based on the inputs
		float rotationX = flipMult.x*NormAmount;
		Quaternion rotation = transform.localRotation;
		rotation.x = rotationX;
		transform.localRotation = rotation;
		float rotationY = flipMult.y*NormAmount;
		rotation = transform.localRotation;
		rotation.y = rotationY;
		transform.localRotation = rotation;
		float rotationZ = flipMult.z*NormAmount;
		rotation = transform.localRotation;
		rotation.z = rotationZ;
		transform.localRotation = rotation;
	}
}
