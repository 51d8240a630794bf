/*
 * Each physics step enables the blur and colour correction effects while the camera is below
 * waterLevel and disables them otherwise.
 */
using System;
using UnityEngine;

[System.Serializable]
public class UnderWaterScript : MonoBehaviour
{
    public BlurEffect blur;
    public ColorCorrectionEffect color;
    public CameraMain cam;
    public float waterLevel = 130;

    public void FixedUpdate()
    {
        if (cam.transform.position.y < waterLevel)
        {
            blur.enabled = true;
            color.enabled = true;
        }
        else
        {
            blur.enabled = false;
            color.enabled = false;
        }
    }
}
