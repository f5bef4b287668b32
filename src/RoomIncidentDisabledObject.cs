/*
 * Registers this object with the parent Room's RoomIncident so that it is hidden while an incident
 * runs, and re-syncs its visibility whenever the room gets a controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoomIncidentDisabledObject : MonoBehaviour
{
    private Room Room { get; set; }
    private RoomIncident RoomIncident { get; set; }

    private void Awake()
    {
        StartCoroutine(FindParent());
    }

    private IEnumerator FindParent()
    {
        // Wait for parent to be added.
        yield return new WaitForEndOfFrame();

        // Waiting until the end of the frame gives the object time to be parented; until then
        // RoomIncident is null and OnEnable does nothing.
        Room = GetComponentInParent<Room>();
        if (Room != null)
        {
            Room.OnControllerSet += OnControllerSet;
            RoomIncident = Room.RoomIncident;

            if (RoomIncident != null)
            {
                RoomIncident.DisabledObjects.Add(gameObject);
            }
        }
    }

    private void OnEnable()
    {
        if (RoomIncident != null)
        {
            if (RoomIncident.Active)
            {
                // Switching off inside OnEnable keeps the object hidden whenever something
                // re-enables it during an active incident.
                gameObject.SetActive(false);
            }
        }
    }

    private void OnControllerSet(Room room)
    {
        if (RoomIncident != null && RoomIncident.Active)
        {
            gameObject.SetActive(false);
        }
        else
        {
            // With no RoomIncident found, or no active incident, a controller change always shows
            // the object.
            gameObject.SetActive(true);
        }
    }
}
