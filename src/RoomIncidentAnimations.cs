/*
 * Relays incident events to a set of Animators and back to the owning RoomIncident. The room
 * pushes intro, health and tap signals in as the Intro and Hit triggers and the Health float, each
 * gated by its Accept flag. Activate3DContent, Kill3DContent and Kill2DContent call back into the
 * room and do nothing until RoomIncident is set.
 */
using UnityEngine;

public class RoomIncidentAnimations : MonoBehaviour
{
    public Animator[] Animators;
    public bool AcceptIntroTrigger;
    public bool AcceptHealthTrigger = true;
    public bool AcceptHitTrigger = true;

    private bool TurnOnIntro;

    public RoomIncident RoomIncident { get; set; }

    private void OnEnable()
    {
        // An intro requested while this object was inactive is replayed on every Animator when the
        // object is next enabled.
        if (TurnOnIntro)
        {
            for (int i = 0; i < Animators.Length; i++)
            {
                Animators[i].SetTrigger("Intro");
                TurnOnIntro = false;
            }
        }
    }

    public void PlayIntroAnimation()
    {
        if (AcceptIntroTrigger)
        {
            for (int i = 0; i < Animators.Length; i++)
            {
                if (isActiveAndEnabled)
                {
                    Animators[i].SetTrigger("Intro");
                }
                else
                {
                    // Animators cannot take the trigger while the object is inactive, so the
                    // request is kept for OnEnable.
                    TurnOnIntro = true;
                }
            }
        }
    }

    public void OnHealthUpdated(float percentage)
    {
        if (AcceptHealthTrigger)
        {
            for (int i = 0; i < Animators.Length; i++)
            {
                Animators[i].SetFloat("Health", percentage);
            }
        }
    }

    public void OnTapped()
    {
        if (AcceptHitTrigger)
        {
            for (int i = 0; i < Animators.Length; i++)
            {
                Animators[i].SetTrigger("Hit");
            }
        }
    }

    public void Activate3DContent()
    {
        if (RoomIncident != null)
        {
            RoomIncident.Set3DContentActive(true);
        }
    }

    public void Kill3DContent()
    {
        if (RoomIncident != null)
        {
            // Inform room.
            RoomIncident.Destroy3DContent();

            // Looks for RoomIncidentAudio on this same object.
            GetComponent<RoomIncidentAudio>().PlayDeathAudio();
        }
    }

    public void Kill2DContent()
    {
        if (RoomIncident != null)
        {
            // Inform room.
            SingletonInstance<IncidentsManager>.Instance.DestroyIncident(RoomIncident.Incident);
            // The manager is given RoomIncident.Incident before DestroyIncident nulls it; swapping
            // the two calls would pass null to the manager.
            RoomIncident.DestroyIncident();
            MusicManager.Instance.PlayMainTheme(false, false);
        }
    }

    public void PlayProgressAudio()
    {
        RoomIncident.Content2D.GetComponent<RoomIncidentAudio>().PlayProgressAudio();
    }
}
