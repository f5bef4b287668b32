/*
 * Holds an array of overlay objects, which EnvironmentVisualsPool.GetOverlay reads by environment
 * index.
 */
using UnityEngine;

public class EnvironmentOverlay : MonoBehaviour
{
	public GameObject[] Overlays;
}
