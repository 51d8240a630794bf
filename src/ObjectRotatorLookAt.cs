/*
 * Each frame moves the object to the average position of the centerTo transforms and aims it at
 * lookAt. Its up points toward lookUp, or is world up when lookUp is unset, and rotateBias then
 * adds per-axis turns.
 */
using System;
using UnityEngine;
[Serializable]
[ExecuteInEditMode]
public class ObjectRotatorLookAt : MonoBehaviour
{
	public Transform[] centerTo;

	public Transform lookAt;

	public Transform lookUp;

	public Vector3 rotateBias;

	public ObjectRotatorLookAt()
	{
	}

	public virtual void Update()
	{
		Vector3 center = new Vector3(0f, 0f, 0f);
		for (int i = 0; i < centerTo.Length; i++)
		{
			center += centerTo[i].position;
		}
		// With no centerTo entries this is 0/0, so every coordinate of the position becomes NaN.
		center /= centerTo.Length;
		base.transform.position = center;
		base.transform.rotation = Quaternion.identity;
		Vector3 up = null != lookUp ? lookUp.position - base.transform.position : base.transform.up;
		base.transform.LookAt(lookAt.position, up);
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

	public virtual void Main()
	{
	}
}
