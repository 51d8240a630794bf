/*
 * Puts the attached rigidbody to sleep as soon as the component awakes.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SleepingObject : MonoBehaviour
{
    public void Awake()
    {
        rigidbody.Sleep();
    }
}
