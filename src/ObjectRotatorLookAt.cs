using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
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
		Vector3 vector = new Vector3(0f, 0f, 0f);
		int i = default(int);
		for (i = 0; i < Extensions.get_length((System.Array)centerTo); i = checked(i + 1))
		{
			Vector3 sum = vector;
			Transform[] array = centerTo;
			vector = (Vector3)(sum + array[RuntimeServices.NormalizeArrayIndex((System.Array)array, i)].position);
		}
		// With an empty centerTo this divides by zero and the position becomes NaN.
		vector = (Vector3)(vector / (float)Extensions.get_length((System.Array)centerTo));
		base.transform.position = vector;
		base.transform.rotation = Quaternion.identity;
		// Without lookUp, the up vector is taken after the reset to identity, so it is world up.
		Vector3 up = null != lookUp ? (Vector3)(lookUp.position - base.transform.position) : base.transform.up;
		base.transform.LookAt(lookAt.position, up);
		if (rotateBias.x != 0f)
		{
			base.transform.Rotate(Vector3.left * rotateBias.x);
		}
		if (!(rotateBias.y == 0f))
		{
			base.transform.Rotate(Vector3.forward * rotateBias.y);
		}
		if (!(rotateBias.z == 0f))
		{
			base.transform.Rotate(Vector3.up * rotateBias.z);
		}
	}

	public virtual void Main()
	{
	}
}
