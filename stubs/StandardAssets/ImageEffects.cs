// Stands in for Unity's Pro image effects (Standard Assets); the scripts only switch them on and off.
using UnityEngine;

public class GrayscaleEffect : MonoBehaviour
{
}

public class BlurEffect : MonoBehaviour
{
}

public class ColorCorrectionEffect : MonoBehaviour
{
}
