/*
 * Turns a car into a wreck the first time it is hit hard. The first collision with a relative
 * speed above 11 pushes the rigidbody away from a contact point and counts a crash on the shared
 * game state when gameState is set. It then swaps in the wrecked material, spawns explosion and
 * spark prefabs and plays the sound.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CarExploScript : MonoBehaviour
{
	public Transform explosion;
	
	public Transform exploSparks;
	
	public AudioClip exploSound;
	
	private bool exploded;
	
	public Material explodedMaterial;
	
	public GameObject gameState;
	
	public float timeOut;
	
	public bool detachChildren;
	
	private Transform explo;
	
	private Transform sparks;
	
	public CarExploScript()
	{
		exploded = false;
		timeOut = 1f;
		detachChildren = false;
	}
	
	public void OnCollisionEnter(Collision collision)
	{
		// The exploded flag makes this one-shot, so later collisions are ignored.
		if(exploded) return;
		ContactPoint[] arr = collision.contacts;
		for(int i = 0, cnt = arr.Length; i < cnt; ++i)
		{
			// The speed test does not depend on the contact, so only the first contact point is
			// used, or none when contacts is empty.
			if (collision.relativeVelocity.magnitude > 11)
			{
				base.rigidbody.AddExplosionForce(5000f, arr[i].point, 5f, 3f);
				exploded = true;
				if(gameState != null)
				{
					GameStateScript.main.playerCrashedCars++;
				}
				shoot();
				break;
			}
		}
	}
	
	public void FixedUpdate()
	{
	}
	
	public void shoot()
	{
		base.renderer.material = explodedMaterial;
		// Keeps the spawned explosion so DestroyNow can remove it later.
		explo = (Transform)UnityEngine.Object.Instantiate(explosion, base.transform.position, base.transform.rotation);
		sparks = (Transform)UnityEngine.Object.Instantiate(exploSparks, base.transform.position, base.transform.rotation);
		OneShotAudio.Play(exploSound, base.transform.position, 1f, 0.05f);
	}
	
	public void DestroyNow()
	{
		UnityEngine.Object.DestroyObject(explo);
	}
}
