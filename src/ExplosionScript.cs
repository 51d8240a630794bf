/*
 * Destroys its game object timeOut seconds after Awake. When detachChildren is set, the children
 * are detached first so they outlive it.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ExplosionScript : MonoBehaviour
{
    public float timeOut = 1;
    public bool detachChildren = false;

    public void Awake()
    {
        Invoke("DestroyNow", timeOut);
    }

    public void DestroyNow()
    {
        if (detachChildren)
        {
            transform.DetachChildren();
        }
        DestroyObject(gameObject);
    }
}
