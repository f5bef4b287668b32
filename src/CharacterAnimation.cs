using UnityEngine;

public class CharacterAnimation : MonoBehaviour
{
    public Animator Animator;
    public string IdleAnimation;

    /// <summary>
    /// A character moved into a room starts over in its idle animation.
    /// </summary>
    public void OnReparented(Room room)
    {
        Animator.Play(IdleAnimation);
    }
}
