/*
 * Fires ForceTouchTrigger's pointer-down once when any touch presses at or above the manager's
 * Threshold, and fires pointer-up when that stops. Raycast does the polling and returns false in
 * every path, so this graphic never takes a UI hit. Touched stops the down event from repeating,
 * and Update ends the press once no touches remain.
 */
#pragma warning disable 0219
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ForceTouchTrigger))]
public class ForceTouchable : Touchable
{
    private bool Touched { get; set; }

    public override bool Raycast(Vector2 sp, Camera eventCamera)
    {
        // Check if we have any touch pressure support.
        if (gameObject.activeInHierarchy && isActiveAndEnabled)
        {
            if (Input.touchPressureSupported)
            {
                if (Input.touchCount > 0)
                {
                    Touch[] touches = Input.touches;
                    for (int i = 0; i < touches.Length; i++)
                    {
                        Touch touch = touches[i];
                        // Pressure is taken as a fraction of the maximum per touch: 3 of a
                        // possible 6 gives 0.5, which passes the default threshold of 0.5 because
                        // the test is >=.
                        float percentage = touch.pressure / touch.maximumPossiblePressure;
                        if (percentage >= SingletonInstance<ForceTouchableManager>.Instance.Threshold)
                        {
                            if (!Touched)
                            {
                                ForceTouchTrigger trigger = GetComponent<ForceTouchTrigger>();
                                trigger.OnPointerDown();
                                Touched = true;
                            }
                            return false;
                        }
                    }
                }
            }
        }
        // Reached when no touch passes, pressure is unsupported or the object is inactive, so any
        // of these ends a press in progress.
        if (Touched)
        {
            FinishTouches();
        }
        return false;
    }

    private void Update()
    {
        if (Touched)
        {
            if (Input.touches.Length <= 0)
            {
                FinishTouches();
            }
        }
    }

    private void FinishTouches()
    {
        ForceTouchTrigger trigger = GetComponent<ForceTouchTrigger>();
        trigger.OnPointerUp();
        Touched = false;
    }
}
