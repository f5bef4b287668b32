/*
 * Checks sector navigation and what follows it. Swipes built from simulated touches move between
 * sectors unless they are too short, too vertical, too slow or switched off. Changing sector swaps
 * the background, environment image, room overlays, trophies and dirt colour. The environment
 * pool's index range and the force-touch pad's registration and pressure handling are covered too.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SectorTests
{
    /// <summary>
    /// Touches down at fromX, holds still for framesBetween frames, moves to (toX, toY) and lifts.
    /// Each Play.Touch and the final clear run one frame.
    /// </summary>
    private static void Swipe(float fromX, float toX, float toY = 1000, int framesBetween = 0)
    {
        Play.Touch(TouchPhase.Began, fromX, 1000);
        Host.SetTouches(new Touch { phase = TouchPhase.Stationary, position = new Vector2(fromX, 1000) });
        Play.Frames(framesBetween);
        Play.Touch(TouchPhase.Moved, toX, toY);
        Host.SetTouches();
        Play.Frames(1);
    }

    [Fact]
    public void SwipesMoveBetweenSectors()
    {
        Play.Start();
        // A leftward move of 300 pixels goes to the next sector, and a rightward one comes back.
        Swipe(800, 500);
        Assert.Equal(1, Sector.Instance.SectorIndex);
        Swipe(300, 600);
        Assert.Equal(0, Sector.Instance.SectorIndex);
    }

    [Fact]
    public void SwipesBelowTheThresholdTooVerticalTooSlowOrDisabledDoNothing()
    {
        Play.Start();
        // A fifth of 1080 is 216 pixels.
        Swipe(800, 590);
        // Here the vertical travel of 300 matches the horizontal, and the sector does not change.
        Swipe(800, 500, 1300);
        // Holding still for 100 frames of 1/30 second, about 3.3 seconds, makes the swipe too
        // slow.
        Swipe(800, 500, 1000, 100);
        SwipeGesture.SwipeEnabled = false;
        Swipe(800, 500);
        Assert.Equal(0, Sector.Instance.SectorIndex);

        SwipeGesture.SwipeEnabled = true;
        // One touch moved three times by 300 pixels ends on sector 1, so a single gesture changes
        // sector only once.
        Play.Touch(TouchPhase.Began, 900, 1000);
        Play.Touch(TouchPhase.Moved, 600, 1000);
        Play.Touch(TouchPhase.Moved, 300, 1000);
        Play.Touch(TouchPhase.Moved, 0, 1000);
        Assert.Equal(1, Sector.Instance.SectorIndex);
    }

    [Fact]
    public void EnvironmentArtFollowsTheSector()
    {
        Play.Start();
        Transform background = GameObject.Find("BackgroundLocator").transform;
        Assert.Equal("Background0(Clone)", background.GetChild(0).gameObject.name);
        Animator first = background.GetChild(0).GetComponent<Animator>();
        // Leaves the first background's animator in another state, to see what coming back to it
        // plays.
        first.Play("Other");

        ClickerGameController.Instance.arrowSelector.ShiftRight();
        Assert.Equal("Background1(Clone)", background.GetChild(0).gameObject.name);
        Assert.Equal("Environment1", Play.Get<Image>("EnvironmentImage").sprite.name);
        Assert.Equal("Overlay0_1(Clone)", GameObject.Find("Room0/Overlay").transform.GetChild(0).gameObject.name);
        Assert.False(first.gameObject.activeInHierarchy);

        ClickerGameController.Instance.arrowSelector.ShiftLeft();
        // Going back reactivates the same first background, which now plays its loop.
        Assert.Equal("Background0_Loop", first.State);
    }

    [Fact]
    public void PoolHasNoVisualOutsideSixEnvironmentsAndNoOverlayPastItsOverlays()
    {
        Play.Start();
        EnvironmentVisualsPool pool = EnvironmentVisualsPool.Instance;
        // Valid indices run from 0 to 5.
        Assert.Null(pool.GetResource(-1));
        Assert.Null(pool.GetResource(6));
        Assert.NotNull(pool.GetResource(5));

        // In sector 4, room 0 gets no overlay while room 2 still has one.
        Sector.Instance.SetSectorIndex(4);
        Assert.Equal(0, GameObject.Find("Room0/Overlay").transform.childCount);
        Assert.Equal(1, GameObject.Find("Room2/Overlay").transform.childCount);
    }

    [Fact]
    public void TouchablesRegisterAndAHardTouchPressesOnce()
    {
        Play.Start();
        ForceTouchable pad = Play.Get<ForceTouchable>("ForcePad");
        Assert.Contains(pad, TouchableRegistry.Instance.Touchables);
        Assert.False(pad.Raycast(Vector2.zero, null));

        int downs = 0;
        int ups = 0;
        ForceTouchTrigger trigger = pad.GetComponent<ForceTouchTrigger>();
        trigger.OnMouseDown.AddListener(() => downs++);
        trigger.OnMouseUp.AddListener(() => ups++);
        // Pressure is a fraction of maximumPossiblePressure 1. A press at 0.4 does nothing, and
        // rising through 0.6 to 0.9 gives exactly one press.
        Play.Touch(TouchPhase.Began, 500, 50, 0.4f);
        Assert.Equal(0, downs);
        Play.Touch(TouchPhase.Stationary, 500, 50, 0.6f);
        Play.Touch(TouchPhase.Stationary, 500, 50, 0.9f);
        Assert.Equal(1, downs);
        Assert.True(GameObject.Find("ForcePad/Pressed").activeSelf);
        // Clearing the touches acts as the release: it gives one up and hides the Pressed child.
        Host.SetTouches();
        Play.Frames(1);
        Assert.Equal(1, ups);
        Assert.False(GameObject.Find("ForcePad/Pressed").activeSelf);

        // Disabling the pad takes it out of the registry.
        pad.enabled = false;
        Assert.DoesNotContain(pad, TouchableRegistry.Instance.Touchables);
    }

    [Fact]
    public void TrophiesShowPerTierAtTenAndDirtFollowsTheSector()
    {
        Play.Start();
        Assert.True(GameObject.Find("SilverTrophy").activeSelf);
        Assert.True(GameObject.Find("GoldTrophy").activeSelf);
        Assert.False(GameObject.Find("PlatinumTrophy").activeSelf);

        Sector.Instance.SetSectorIndex(2);
        Assert.False(GameObject.Find("SilverTrophy").activeSelf);
        Assert.Equal(Play.Get<RarityTrophyController>("Trophies").dirt_colors[2], Play.Get<Image>("Dirt").color);
    }
}
