/*
 * Singleton holding the pressure fraction ForceTouchable must reach to press.
 */
#pragma warning disable 0219
using System;
using UnityEngine;
using UnityEngine.UI;

public class ForceTouchableManager : SingletonInstance<ForceTouchableManager>
{
    [Range(0f, 1f)]
    public float Threshold = 0.5f;
}
