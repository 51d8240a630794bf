/*
 * Each physics step, copies pos's z onto this object while keeping its own x and y.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PosZForcer : MonoBehaviour
{
	public Transform pos;
	
	public void FixedUpdate()
	{
		Vector3 position = base.transform.position;
		position.z = pos.position.z;
		base.transform.position = position;
	}

}
