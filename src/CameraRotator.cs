/*
 * When an object tagged Player enters this trigger, copies this object's rotation and distance
 * offsets into the CameraMain component on cam.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CameraRotator : MonoBehaviour
{
	public Transform cam;
	
	public float rotationAdd;
	
	public float distanceAdd;
	
	public void OnTriggerEnter(Collider other)
	{
		if(!other.tag.Equals("Player")) return;
		var cameraMain = cam.GetComponent("CameraMain") as CameraMain;
		cameraMain.rotationAngleAdd = rotationAdd;
		cameraMain.distanceAdd = distanceAdd;
	}
}
