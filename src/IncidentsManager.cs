/*
 * Update's timer calls CreateIncident, which collects the current sector's rooms with no stored
 * incident, picks one at random and stores a new Incident from a library prefab. It then raises
 * OnIncidentCreated. An ended incident stays stored and keeps its room taken until DestroyIncident
 * removes it. Incident calls EndIncident when its health reaches zero, and listeners get the prize
 * kind and a formatted amount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Creates the room incidents, every SpawnInterval seconds in a free room of the current sector,
/// keeps them by location until they are destroyed, and tells how each one ended.
/// </summary>
public class IncidentsManager : SingletonInstance<IncidentsManager>
{
    public IncidentsResourceLibrary ResourceLibrary;

    [Tooltip("Seconds between two new incidents")]
    public float SpawnInterval;

    public event Action<Incident> OnIncidentCreated;
    public event Action OnIncidentsDestroyed;
    public event Action<Incident, ClickerConstants.Prize, string> OnIncidentEnded;

    /// <summary>
    /// Holds at most one incident per sector and room, because new ones only go to free rooms;
    /// lookups return the first match.
    /// </summary>
    private readonly List<Incident> m_incidents = new List<Incident>();
    private float m_timer;

    private void Update()
    {
        m_timer += Time.deltaTime;
        if (m_timer >= SpawnInterval)
        {
            // Reset before CreateIncident, so a sector with no free room waits a whole interval
            // before the next try.
            m_timer = 0f;
            CreateIncident();
        }
    }

    /// <summary>
    /// A timed resource while a timed event runs, else a random one.
    /// </summary>
    private void CreateIncident()
    {
        Sector sector = Sector.Instance;
        List<Room> freeRooms = new List<Room>();
        for (int i = 0; i < sector.Rooms.Length; i++)
        {
            if (GetIncidentForLocation(sector.SectorIndex, sector.Rooms[i].RoomIndex) == null)
            {
                freeRooms.Add(sector.Rooms[i]);
            }
        }
        if (freeRooms.Count == 0)
        {
            return;
        }

        GameObject resource = ResourceLibrary.GetTimedResource();
        if (resource == null)
        {
            resource = ResourceLibrary.GetRandomResource();
        }

        Incident incident = new Incident(resource.GetComponent<IncidentResource>(), sector.SectorIndex, freeRooms.GetRandom().RoomIndex);
        m_incidents.Add(incident);

        if (OnIncidentCreated != null)
        {
            OnIncidentCreated(incident);
        }
    }

    public Incident GetIncidentForLocation(int environment, int room)
    {
        return m_incidents.Find(x => x.Environment == environment && x.Room == room);
    }

    public void DestroyIncident(Incident incident)
    {
        m_incidents.Remove(incident);
    }

    public void EndIncident(Incident incident)
    {
        if (OnIncidentEnded != null)
        {
            // Formatted only when someone listens; with zero decimals, 1500000 gives 1.5 Million.
            string amount = ClickerHelpers.PrettyPrintDoubleWithLabelStrippingZeros(incident.Resource.PrizeAmount, 0);
            OnIncidentEnded(incident, incident.Resource.Prize, amount);
        }
    }
}
