/*
 * On the first "CarChass" entry, spawns the explosion prefab at this trigger's position and
 * rotation and plays the attached audio source; the public isTriggered flag blocks repeats.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ExplosionTrigger : MonoBehaviour
{
    public bool isTriggered = false;
    public Transform explosion;

    public void OnTriggerEnter(Collider other)
    {
        if (!other.name.StartsWith("CarChass"))
        {
            return;
        }
        if (isTriggered)
        {
            return;
        }
        isTriggered = true;
        Instantiate(explosion, transform.position, transform.rotation);
        audio.Play();
    }
}
