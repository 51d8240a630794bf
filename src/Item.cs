/*
 * Spins a pickup every physics step. collect hides it and its listed extra objects and emits
 * particles if an emitter is present. FixedUpdate shows them all again about two seconds later.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Item : MonoBehaviour
{
	private float enableTime;
	
	public bool isEnabled;
	
	public GameObject[] disables;
	
	public Item()
	{
		isEnabled = true;
	}

	public void Awake()
	{
	}
	
	public void FixedUpdate()
	{
		base.transform.Rotate(Vector3.forward * Time.fixedDeltaTime * 200);
		if (!isEnabled && Time.fixedTime > enableTime)
		{
			isEnabled = true;
			base.renderer.enabled = true;
			for (int f = 0; f < disables.Length; f++)
			{
				disables[f].renderer.enabled = true;
			}
		}
	}
	
	public void collect()
	{
		isEnabled = false;
		ParticleEmitter emitter = (ParticleEmitter)base.GetComponent("ParticleEmitter");
		if(emitter != null) emitter.Emit();
		base.renderer.enabled = false;
		for (int f = 0; f < disables.Length; f++)
		{
			disables[f].renderer.enabled = false;
		}
		// Compared with Time.fixedTime, so the item returns on the first physics step after this
		// time.
		enableTime = Time.fixedTime + 2;
	}
	
}
