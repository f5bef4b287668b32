/*
 * Forwards swap and animation-complete calls to the DoomsdayScreenController in Controller, which
 * must be set before either runs.
 */
using UnityEngine;

public class ApocalypseEffect : MonoBehaviour
{
    public DoomsdayScreenController Controller {get; set; }

    public void SwapEnvironments()
    {
        Controller.SwapEnvironments();
    }

    public void OnAnimationComplete()
    {
        Controller.OnDoomsdayAnimationComplete();
    }
}
