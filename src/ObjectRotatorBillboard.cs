/*
 * Turns the object each frame to face the way a camera faces, then adds per-axis turns from
 * rotateBias; it also runs in the editor and is disabled while its renderer is not seen.
 */
using System;
using UnityEngine;
[Serializable]
[ExecuteInEditMode]
public class ObjectRotatorBillboard : MonoBehaviour
{
	private Camera cam;

	public Vector3 rotateBias;

	public ObjectRotatorBillboard()
	{
	}

	public virtual void Awake()
	{
		// The camera is the first one found when the object wakes, and a camera created later is
		// never picked up.
		UnityEngine.Object[] cameras = UnityEngine.Object.FindObjectsOfType(typeof(Camera));
		if (cameras.Length > 0)
		{
			cam = (Camera)cameras[0];
		}
	}

	public virtual void OnBecameVisible()
	{
		this.enabled = true;
	}

	public virtual void OnBecameInvisible()
	{
		this.enabled = false;
	}

	public virtual void Update()
	{
		if (null != cam)
		{
			// Resetting makes transform.up world up for LookAt, and stops the bias turns from
			// piling up across frames.
			base.transform.rotation = Quaternion.identity;
			base.transform.LookAt(cam.transform.forward + base.transform.position, base.transform.up);
			if (rotateBias.x != 0f)
			{
				base.transform.Rotate(Vector3.left * rotateBias.x);
			}
			if (rotateBias.y != 0f)
			{
				base.transform.Rotate(Vector3.forward * rotateBias.y);
			}
			if (rotateBias.z != 0f)
			{
				base.transform.Rotate(Vector3.up * rotateBias.z);
			}
		}
	}

	public virtual void Main()
	{
	}
}
