/*
 * Checks room incidents and roomies against a freshly built scene. A helper lets the incidents
 * manager spawn exactly one incident. Each test then drives that incident through taps, content
 * activation, disabling, sector changes or teardown, and asserts on the UI, animator state and
 * what the manager still tracks. Roomie holders are checked against the sector and the oddball
 * pool.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoomTests
{
    /// <summary>Lets the manager create one incident and returns the room that shows it.</summary>
    private static RoomIncident StartIncident()
    {
        Play.Start();
        // An interval of zero spawns on the next frame, and raising it to 1000 afterwards stops
        // further spawns. Single then finds the one room with an incident, and it throws if there
        // is none or more than one.
        IncidentsManager.Instance.SpawnInterval = 0;
        Play.Frames(1);
        IncidentsManager.Instance.SpawnInterval = 1000;
        return Sector.Instance.Rooms.Select(x => x.RoomIncident).Single(x => x.Incident != null);
    }

    [Fact]
    public void AnIncidentAppearsLosesHealthToTapsEndsWithItsPrizeAndIsTornDown()
    {
        RoomIncident room = StartIncident();
        GameObject content2D = room.Content2D;
        Assert.False(room.Content3D.activeSelf);
        Assert.Equal("3/3", content2D.GetComponent<RoomIncidentUI>().HealthValue.text);
        Assert.Contains(content2D.GetComponent<RoomIncidentUI>().RoomName.text, new[] { "Lab", "Kitchen" });
        Assert.Equal("Intro", content2D.GetComponent<Animator>().State);
        Assert.NotNull(GameObject.Find("incident_start"));

        room.Content3D.GetComponent<RoomIncidentAnimations>().Activate3DContent();
        Assert.True(room.Content3D.activeSelf);
        // Health starts at 3, so three taps on the 3D content end the incident and empty the
        // slider.
        for (int i = 0; i < 3; i++)
        {
            room.Content3D.SendMessage("OnMouseDown");
        }
        Assert.Equal(Incident.State.Ended, room.Incident.CurrentState);
        Assert.Equal(0f, content2D.GetComponent<RoomIncidentUI>().HealthSlider.fillAmount);
        RoomIncidentPrize prize = content2D.GetComponent<RoomIncidentPrize>();
        GameObject shown = room.Incident.Resource.Prize == ClickerConstants.Prize.Cash ? prize.CashContainer : prize.MutantContainer;
        Assert.True(shown.activeSelf);
        Assert.Equal("1.5 Million", shown.GetComponentInChildren<Text>().text);

        content2D.SendMessage("Kill3DContent");
        Assert.False(room.Content3D.activeSelf);
        content2D.SendMessage("Kill2DContent");
        // Kill2DContent destroys the 2D content, and this frame lets the destroy take effect
        // before the checks.
        Play.Frames(1);
        Assert.Null(room.Incident);
        // Compared with == rather than Assert.Null, so the destroyed object's own null equality
        // decides.
        Assert.True(content2D == null);
        Assert.Null(IncidentsManager.Instance.GetIncidentForLocation(0, room.GetComponent<Room>().RoomIndex));

        // A destroyed room no longer takes new incidents.
        Object.Destroy(room.gameObject);
        // This passes if spawning with an interval of zero for four frames raises nothing once the
        // room is gone.
        Play.Frames(1);
        IncidentsManager.Instance.SpawnInterval = 0;
        Play.Frames(4);
    }

    [Fact]
    public void OverlaysAndObjectsHideDuringAnIncidentAndComeBack()
    {
        RoomIncident room = StartIncident();
        GameObject overlay = room.GetComponent<Room>().EnvironmentOverlay.transform.GetChild(0).gameObject;
        GameObject lamp = GameObject.Find(room.name + "/Lamp");
        Assert.True(overlay.activeSelf);
        Assert.False(lamp.activeSelf);

        room.Content2D.SendMessage("Activate3DContent");
        Assert.False(overlay.activeSelf);
        lamp.SetActive(true);
        // Turning the lamp on has no effect while the 3D content is shown. DestroyIncident brings
        // the lamp back along with the overlay.
        Assert.False(lamp.activeSelf);

        room.DestroyIncident();
        Assert.True(overlay.activeSelf);
        Assert.True(lamp.activeSelf);
    }

    [Fact]
    public void RoomDisabledClearsOnlyEndedIncidentsAndTapsAfterTheEndDoNothing()
    {
        RoomIncident room = StartIncident();
        // Switching the room off and on with an unended incident keeps the incident.
        room.gameObject.SetActive(false);
        room.gameObject.SetActive(true);
        Assert.NotNull(room.Incident);

        for (int i = 0; i < 4; i++)
        {
            // Four taps on a 3-health incident leave health at 0, so the fourth tap has no effect.
            room.OnTap();
        }
        Assert.Equal(0, room.Incident.Health);
        room.gameObject.SetActive(false);
        Assert.Null(room.Incident);
    }

    [Fact]
    public void AnUnendedIncidentComesBackWithItsSector()
    {
        RoomIncident room = StartIncident();
        // One tap takes health from 3 to 2. Leaving for sector 1 hides the incident, and coming
        // back returns the same object with that health.
        room.OnTap();
        Incident incident = room.Incident;
        Sector.Instance.SetSectorIndex(1);
        Assert.Null(room.Incident);
        Sector.Instance.SetSectorIndex(0);
        Assert.Same(incident, room.Incident);
        Assert.Equal(2, incident.Health);
    }

    [Fact]
    public void RoomiesShowInPurchasedRoomsAndFollowTheSector()
    {
        Play.Start();
        Transform holder = GameObject.Find("Room0/Roomie").transform;
        Assert.Equal("Roomie0(Clone)", holder.GetChild(0).gameObject.name);
        Assert.Equal(0, GameObject.Find("Room1/Roomie").transform.childCount);
        Assert.Contains(holder.GetComponent<RoomOddball>(), holder.parent.GetComponent<RoomIncident>().RoomCharacters);

        Sector.Instance.SetSectorIndex(1);
        Assert.Equal(1, holder.childCount);
        Assert.Equal("Roomie2(Clone)", holder.GetChild(0).gameObject.name);

        // ResetData empties the holder and leaves two objects in the pool container.
        holder.parent.GetComponent<Room>().ResetData();
        Assert.Equal(0, holder.childCount);
        Assert.Equal(2, OddballPool.Instance.Container.childCount);

        // A destroyed holder no longer hears new catches.
        Object.Destroy(holder.gameObject);
        Play.Frames(1);
        // This passes if a catch raised after the holder is destroyed throws nothing.
        OddballManager.Instance.StartCoroutine(OddballManager.Instance.Catch(1));
    }
}
