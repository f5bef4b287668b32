/*
 * Setting AnimationName stores the name and plays that Animator state at once, so reading it back
 * gives the last state requested; Initialise records the slot index and empties the goop fill.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One friend's tank: its picture, goop level and capsule animation.
/// </summary>
public class TankPopulator : MonoBehaviour
{
    /// <summary>
    /// By FriendCapsuleManager.CapsuleStatus.
    /// </summary>
    public static readonly string[] TankAnim = { "Empty", "Filling", "Full" };

    public Image profileImage;
    public Image GoopFill;
    public Animator Animator;

    public OddballSocialManager.FacebookFriend friendData;

    private string m_animationName;

    public int Index { get; private set; }

    public string AnimationName
    {
        get { return m_animationName; }
        set
        {
            m_animationName = value;
            Animator.Play(value);
        }
    }

    public void Initialise(int index)
    {
        Index = index;
        SetGoopFill(0f);
    }

    /// <summary>
    /// Unity clamps fillAmount to 0..1, so pass 0.5 for a half-full tank, not 50.
    /// </summary>
    public void SetGoopFill(float percentage)
    {
        GoopFill.fillAmount = percentage;
    }
}
