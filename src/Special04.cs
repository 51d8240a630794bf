/*
 * Pushes its rigidbody upward with a force of 100000 every physics step while it touches a
 * collider named "BR". OnCollisionEnter turns the push on when any contact's other collider has
 * that name, and OnCollisionExit turns it off when the leaving transform does.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Special04 : MonoBehaviour
{
    private bool isTriggered = false;
    private bool isEnabled = false;

    public void FixedUpdate()
    {
        if (!isEnabled)
        {
            return;
        }
        rigidbody.AddForce(Vector3.up * 100000);
    }

    public void OnCollisionEnter(Collision collision)
    {
        foreach (ContactPoint contact in collision.contacts)
        {
            if (contact.otherCollider.name == "BR")
            {
                isEnabled = true;
            }
        }
    }

    public void OnCollisionExit(Collision collision)
    {
        if (collision.transform.name == "BR")
        {
            isEnabled = false;
        }
    }
}
