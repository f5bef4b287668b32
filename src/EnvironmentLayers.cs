/*
 * Only holds inspector references to one foreground and one background transform.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnvironmentLayers : MonoBehaviour
{
	public Transform Foreground;
	public Transform Background;
}
