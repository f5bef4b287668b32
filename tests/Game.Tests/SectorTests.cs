using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SectorTests
{
    private static void Swipe(float fromX, float toX, float toY = 1000)
    {
        Play.Touch(TouchPhase.Began, fromX, 1000);
        Play.Touch(TouchPhase.Moved, toX, toY);
        Host.SetTouches();
        Play.Frames(1);
    }

    [Fact]
    public void SwipesMoveBetweenSectors()
    {
        Play.Start();
        Swipe(800, 500);
        Assert.Equal(1, Sector.Instance.SectorIndex);
        Swipe(300, 600);
        Assert.Equal(0, Sector.Instance.SectorIndex);
    }
}
