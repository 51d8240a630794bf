/*
 * Spawns the splat prefab whenever any collider enters, at that collider's x and z but at this
 * trigger's height.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ProWaterSplat : MonoBehaviour
{
    public Transform splat;

    public void OnTriggerEnter(Collider other)
    {
        var splatPos = other.transform.position;
        splatPos.y = transform.position.y;
        Instantiate(splat, splatPos, Quaternion.identity);
    }
}
