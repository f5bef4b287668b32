using UnityEngine;

/// <summary>
/// Handles receiving gesture input commands from the Global SwipeInput
/// and letting the settlment know to switch sectors
/// 
/// Because the gesture when swiping down needs to do two things as it logs in and out
/// of the settlement, has to disable swiping being done twice when it moves to the detail panel
/// so that only one swipe gesture is done.
/// </summary>
public class SwipeGesture : MonoBehaviour 
{
    /// <summary>
    /// Static, so one flag gates every SwipeGesture instance along with each one's own enabled
    /// state.
    /// </summary>
    public static bool SwipeEnabled = false; // used for cutsceen control

    // has this swipe controller been disabled? Disabled controller can't swipe
    private bool InternalSwipeEnabled;

    /// <summary>
    /// Subscribed once in Start and never removed, so a disabled object still gets callbacks, which
    /// the flag then blocks.
    /// </summary>
    private void Start()
    {
        SwipeController.Instance.ShiftLeft += ShiftLeft;
        SwipeController.Instance.ShiftRight += ShiftRight;
    }

    private void OnEnable()
    {
        InternalSwipeEnabled = true;
    }

    private void OnDisable()
    {
        InternalSwipeEnabled = false;
    }

    void ShiftLeft()
    {
        // must be enabled and swiping must also be allowed globally
        if(InternalSwipeEnabled && SwipeEnabled )
        {
            ClickerGameController.Instance.arrowSelector.ShiftLeft();
        }
    }

    void ShiftRight()
    {
        if(InternalSwipeEnabled && SwipeEnabled )
        {
            ClickerGameController.Instance.arrowSelector.ShiftRight();
        }
    }
}
