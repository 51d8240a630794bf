/*
 * Hides its game object as soon as it wakes, so it starts inactive.
 */
using System;
using UnityEngine;

[System.Serializable]
public class InactiveObject : MonoBehaviour
{
	public void Awake()
	{
		base.gameObject.active = false;
	}

}
