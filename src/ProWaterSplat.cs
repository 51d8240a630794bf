using System;
using UnityEngine;

/// <summary>
/// Spawns a splash wherever any collider enters, set at this surface's height and below the
/// collider.
/// </summary>
[System.Serializable]
public class ProWaterSplat : MonoBehaviour
{
    public Transform splat;

    public void OnTriggerEnter(Collider other)
    {
        var v = other.transform.position;
        v.y = transform.position.y;
        var o = Instantiate(splat, v, Quaternion.identity);
    }
}
