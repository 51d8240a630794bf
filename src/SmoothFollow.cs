/*
 * A plain class with no members; it carries only a component menu attribute.
 */
using System;
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Camera-Control/Smooth Follow")]
public class SmoothFollow
{
}
