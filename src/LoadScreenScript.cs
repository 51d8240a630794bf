/*
 * Waits for the attached animation to finish playing, then loads the menu scene from OnGUI.
 */
using System;
using UnityEngine;

[Serializable]
public class LoadScreenScript : MonoBehaviour
{
    public Texture texLoading;

    void OnGUI()
    {
        if (!animation.isPlaying)
            Application.LoadLevel("MenuBgScene3D");
    }

    // Use this for initialization
    void Start()
    {
    }

    public void Main()
    {
    }
}
