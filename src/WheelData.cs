/*
 * Per-wheel state: CarScript sets steering, drive and handbrake roles in Start and spin each step.
 */
using System;
using UnityEngine;

[Serializable]
public class WheelData {
	public float rotation = 0;
	public Transform graphic;
	public float maxSteerAngle = 0;
	public int lastSkidMark = -1;
	public bool powered = false;
	public bool handbraked = false;
	public Quaternion originalRotation;
	public WheelData() {
	}
}
