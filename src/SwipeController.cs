using System;
using UnityEngine;

public class SwipeController : MelriLor.Core.Singleton<SwipeController>
{
    public static bool GlobalSwipeEnabled = true;

    // call back functions
    public Action ShiftLeft;
    public Action ShiftRight;

    private Vector2 initialTouchPos;        // initial touch pos
    private float initialTime;
    
    float swipePixels;                      // allowed pixels away from start that will register a swipe
    bool doSwipe;

    void Awake()
    {
        // Swipe threshold is a fifth of screen width but at least 32 pixels; at 1080 wide that is
        // 216.
        swipePixels = Mathf.Max(32, Screen.width * .2f);
        doSwipe = false;
    }

    void Update()
    {
        // do nothing is no assigned calls
        if(ShiftLeft == null || ShiftRight == null)
        {
            return;
        }

        // nothing if no swipes allowed (like in an event cutscene)
        if (!GlobalSwipeEnabled)
            return;


        // mobile platform have touch
        // player has touched the screen, check if little enough time has passed from last touch pos
        // or if no swipe input allowed at all
        if (Input.touchCount > 0)
        {
            // Only the first touch is tracked; extra fingers are ignored.
            Touch t = Input.GetTouch(0);

            if(t.phase == TouchPhase.Began)
            {
                initialTouchPos = t.position;
                initialTime = Time.realtimeSinceStartup;
                // doSwipe limits each touch to one swipe and is set again only at a new touch
                // start.
                doSwipe = true;
            }

            if(doSwipe && t.phase == TouchPhase.Moved)
            {
                PerformSwipe(t.position);
            }
        }
    }

    void PerformSwipe(Vector2 pos)
    {
        // try to find how long it has taken from touch start to current position
        float totalTimeTaken = Time.realtimeSinceStartup - initialTime;

        // A drag longer than 3 seconds restarts the measurement from here instead of ending the
        // swipe.
        if(totalTimeTaken > 3)
        {
            initialTouchPos = pos;
            initialTime = Time.realtimeSinceStartup;

            return;
        }

        // then compare the new pos vs the past pos to see if the input supercedes
        // a requirement for a sufficient swipe
        Vector2 deltaInput = pos - initialTouchPos;
        float deltaX = Mathf.Abs(deltaInput.x);

        if (deltaX > swipePixels)
        {
            // too vertical, ignore
            if(Mathf.Abs(deltaInput.y) > (.75f * deltaX))
            {
                initialTouchPos = pos;
                initialTime = Time.realtimeSinceStartup;

                return;
            }
            
            // perform swipe
            doSwipe = false;
            // A rightward drag (positive x) calls ShiftLeft, a leftward one ShiftRight.
            if (deltaInput.x > 0)
            {
                ShiftLeft();
            }
            else
            {
                ShiftRight();
            }
        }
    }
}
