/*
 * Plain data for one mark section; lastIndex starts at -1 and the other fields at zero.
 */
using UnityEngine;

[System.Serializable]
public class markSection{
	public Vector3 pos= Vector3.zero;
	public Vector3 normal= Vector3.zero;
	public Vector3 posl= Vector3.zero;
	public Vector3 posr= Vector3.zero;
	public float intensity= 0.0F;
	public int lastIndex=-1;
}
