using System;
using UnityEngine;

[System.Serializable]
public class PosZForcer : MonoBehaviour
{
	public Transform pos;
	
	/// <summary>
	/// Copies only z from pos each physics step; x and y stay as they are.
	/// </summary>
	public void FixedUpdate()
	{
		float tempZ = pos.position.z;
		Vector3 tempPos2 = base.transform.position;
		tempPos2.z = tempZ;
		base.transform.position = tempPos2;
	}

}
