/*
 * The first time a "CarChas"-prefixed collider enters, moves connector to the first CarScript2D's
 * rigidbody position, raised one unit and shifted three along x. It then links the connector's
 * FixedJoint to that rigidbody so it stays attached at that offset.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Special01 : MonoBehaviour
{
    private bool isTriggered = false;
    public Transform connector;

    public void OnTriggerEnter(Collider other)
    {
        if (!other.name.StartsWith("CarChas"))
        {
            return;
        }
        if (isTriggered)
        {
            return;
        }
        isTriggered = true;
        var car = (CarScript2D) FindObjectOfType(typeof(CarScript2D));
        var joint = (FixedJoint) connector.GetComponent(typeof(FixedJoint));
        // The position is written back after each axis change because transform.position returns a
        // Vector3 copy, not a reference.
        connector.rigidbody.transform.position = car.myRigidBody.transform.position;
        var heightPos = connector.rigidbody.transform.position;
        heightPos.y = connector.rigidbody.transform.position.y + 1;
        connector.rigidbody.transform.position = heightPos;
        var sidePos = connector.rigidbody.transform.position;
        sidePos.x = connector.rigidbody.transform.position.x + 3;
        connector.rigidbody.transform.position = sidePos;
        joint.connectedBody = car.myRigidBody;
    }
}
