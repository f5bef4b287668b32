using System;
using UnityEngine;

/// <summary>
/// Opens with its enter animation and closes with its exit animation; the animations' events call
/// EnterAnimationEnded and ExitAnimationEnded.
/// </summary>
public class Popup : MonoBehaviour
{
    public Animator Animator;

    public event Action OnEnterAnimationEnd;
    public event Action OnExitAnimationEnd;

    public void OpenPopup()
    {
        gameObject.SetActive(true);
        Animator.Play("Enter");
    }

    public void ClosePopup()
    {
        Animator.Play("Exit");
    }

    public void EnterAnimationEnded()
    {
        if (OnEnterAnimationEnd != null)
        {
            OnEnterAnimationEnd();
        }
    }

    public void ExitAnimationEnded()
    {
        gameObject.SetActive(false);

        if (OnExitAnimationEnd != null)
        {
            OnExitAnimationEnd();
        }
    }
}
