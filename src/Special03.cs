/*
 * The first time a "CarChass"-prefixed collider enters, clears connectedBody on the connector's
 * FixedJoint, releasing whatever body it held.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Special03 : MonoBehaviour
{
    private bool isTriggered = false;
    public Transform connector;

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
        var joint = (FixedJoint) connector.GetComponent(typeof(FixedJoint));
        joint.connectedBody = null;
    }
}
