using UnityEngine;

public class ItemRotatorZ : MonoBehaviour {
	
	/// <summary>
	/// Runs per physics step, so the spin rate follows the fixed timestep, not the frame rate.
	/// </summary>
	public void FixedUpdate () {
			// Rotate the object around its up axis at 200 degrees/second
		  transform.Rotate (Vector3.up * Time.fixedDeltaTime * 200);
	 
	 }
}
