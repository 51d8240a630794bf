/*
 * On the first entry of any collider, sets the AI car's raceState to 0; later entries are ignored.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Special02 : MonoBehaviour
{
    private bool isTriggered = false;
    public CarScriptAI AIScript;

    public void OnTriggerEnter()
    {
        if (isTriggered)
        {
            return;
        }
        isTriggered = true;
        AIScript.raceState = 0;
    }
}
