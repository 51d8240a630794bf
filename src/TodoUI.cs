/*
 * Declares an empty MonoBehaviour with no fields or behaviour.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TodoUI : MonoBehaviour
{
}
