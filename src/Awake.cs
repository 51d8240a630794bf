/*
 * When a collider whose name starts with "CarChass" enters this trigger, every rigidbody in bodies
 * is woken, unless the first CarScript2D found reports isPlayerReseting.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Awake : MonoBehaviour
{
    private bool isTriggered = false;
    public Rigidbody[] bodies;

    public void OnTriggerEnter(Collider other)
    {
        if (!other.name.StartsWith("CarChass"))
        {
            return;
        }
        // Only the first instance found is checked. If there is none, nothing is woken.
        var objects = FindObjectsOfType(typeof(CarScript2D));
        if (objects.Length > 0)
        {
            var car = (CarScript2D) objects[0];
            if (!car.isPlayerReseting)
            {
                for (int i = 0; i < bodies.Length; i++)
                {
                    bodies[i].WakeUp();
                }
            }
        }
    }
}
