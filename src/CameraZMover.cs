/*
 * The first "CarChass" entry sets the camera's posAdd.z to zAdd, shifting the default view; later
 * entries do nothing.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CameraZMover : MonoBehaviour
{
    private bool isTriggered = false;
    public CameraMain cam;
    public float zAdd;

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
        cam.posAdd.z = zAdd;
    }
}
