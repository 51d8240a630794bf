/*
 * Runs a timed crash mission. Start creates a HUD text from GUITime and loads the countdown; each
 * physics step then shows the crashed-car count against maxCrashAmount and subtracts the step
 * time. When time runs out or the count reaches the limit, the player's car gets gameOver(4) and a
 * grayscale effect on the camera is enabled if one exists.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MissionCarCrash : MonoBehaviour
{
    public Transform worldPlayer;
    public Transform worldCamera;
    public GUIText GUITime;
    public float startTime;
    public int maxCrashAmount;
    public GameObject gameState;

    private GUIText GUIInstance;
    private float timeLeft;

    public void Start()
    {
        GUIInstance = (GUIText) Instantiate(GUITime, new Vector3(0.02f, 0.96f, 0), Quaternion.identity);
        timeLeft = startTime;
    }

    public void FixedUpdate()
    {
        var car = (CarScript) worldPlayer.GetComponent("CarScript");
        GUIInstance.text = "Crashed: " + GameStateScript.main.playerCrashedCars + "/" + maxCrashAmount;
        timeLeft -= Time.fixedDeltaTime;
        // Once reached, this end condition keeps holding, so gameOver is called again on every
        // later step.
        if ((timeLeft <= 0) || (GameStateScript.main.playerCrashedCars >= maxCrashAmount))
        {
            car.gameOver(4);
            var effect = (GrayscaleEffect) worldCamera.GetComponent(typeof(GrayscaleEffect));
            if (effect != null)
            {
                effect.enabled = true;
            }
        }
        else
        {
            GUIInstance.text += "\nTime left: " + TimeTools.getTimeAsString(timeLeft);
        }
    }
}
