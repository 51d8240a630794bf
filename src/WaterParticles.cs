/*
 * Keeps this emitter on the water surface under the camera's target body, just above waterLevel.
 * It emits only while that body is less than 2 units above the water, so it goes quiet once the
 * body rises higher.
 */
using System;
using UnityEngine;

[System.Serializable]
public class WaterParticles : MonoBehaviour
{
    public CameraMain cam;
    public float waterLevel = 127.6812f;

    public void FixedUpdate()
    {
        var particleEmitter = (ParticleEmitter) GetComponent("EllipsoidParticleEmitter");
        if (cam.body.transform.position.y < (waterLevel + 2))
        {
            particleEmitter.emit = true;
        }
        else
        {
            particleEmitter.emit = false;
        }
        transform.position = cam.body.transform.position;
        var pos = transform.position;
        pos.y = waterLevel + 0.001f;
        transform.position = pos;
    }
}
