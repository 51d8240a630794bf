/*
 * Each physics step places this object at the camera's position, raised 8 units and moved 14 back
 * along z.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Special05 : MonoBehaviour
{
    public CameraMain cam;

    public void FixedUpdate()
    {
        transform.position = cam.transform.position;
        var pos = transform.position;
        pos.y += 8;
        transform.position = pos;
        pos = transform.position;
        pos.z -= 14;
        transform.position = pos;
    }
}
