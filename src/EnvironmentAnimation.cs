/*
 * Plays the DefaultAnimation state each time the object is enabled, provided the Animator and the
 * name are both set.
 */
using UnityEngine;

public class EnvironmentAnimation : MonoBehaviour
{
	public Animator Animator;
	public string DefaultAnimation;

	private void OnEnable() 
	{
		if (Animator != null && !string.IsNullOrEmpty(DefaultAnimation))
		{
			Animator.Play(DefaultAnimation);
		}
	}
}
