using UnityEngine;

/// <summary>
/// A triggerable event that doesn't rely on UI events.
/// Essentially allows us to go up one object and invoke methods in RoomIncident through a linked chain.
/// </summary>
public class RoomIncidentTrigger : MonoBehaviour
{
    public void OnButtonPressed()
    {
        // Searches upward from the trigger so it works from any child of the room's incident
        // content.
        RoomIncident incident = GetComponentInParent<RoomIncident>();
        if (incident != null)
        {
            incident.OnTap();
        }
    }
}
