/*
 * An empty component whose constructor and Main do nothing.
 */
using System;
using UnityEngine;
[Serializable]
public class __Todo : MonoBehaviour
{
	public __Todo()
	{
	}

	public virtual void Main()
	{
	}
}
