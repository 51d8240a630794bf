using System;
using UnityEngine;

/// <summary>
/// Stays 8 above and 14 behind the main camera's position on each physics step.
/// </summary>
[System.Serializable]
public class Special05 : MonoBehaviour
{
    public CameraMain cam;

    public void FixedUpdate()
    {
        transform.position = cam.transform.position;
        var yPos = transform.position.y + 8;
        var pos = transform.position;
        pos.y = yPos;
        transform.position = pos;
        var zPos = transform.position.z - 14;
        var pos2 = transform.position;
        pos2.z = zPos;
        transform.position = pos2;
    }
}
