using System;
using UnityEngine;

/// <summary>
/// Tells whether its room's position is on the screen: once at first and then on each change.
/// </summary>
public class RoomCullIfOffscreen : MonoBehaviour
{
    public event Action<bool> OnActiveStateChanged;

    private bool m_reported;
    private bool m_visible;

    private void Update()
    {
        Vector3 position = transform.position;
        bool visible = position.x >= 0 && position.x <= Screen.width && position.y >= 0 && position.y <= Screen.height;
        if (!m_reported || visible != m_visible)
        {
            m_reported = true;
            m_visible = visible;
            if (OnActiveStateChanged != null)
            {
                OnActiveStateChanged(visible);
            }
        }
    }
}
