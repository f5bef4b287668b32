/*
 * Plays one random clip, passing 0.3 to SoundManager, from whichever of four clip arrays matches
 * the incident moment: start, hit, death or progress. Each method skips a null or empty array, so
 * any of them may be left unassigned. backgroundMusic is not read here.
 */
using UnityEngine;

public class RoomIncidentAudio : MonoBehaviour
{
    public AudioClip[] eventStart;
    public AudioClip[] hitAudio;
    public AudioClip[] deathAudio;
    public AudioClip[] incidentProgressAudio;

    public MusicTrackType backgroundMusic;

    public void PlayEventStartAudio()
    {
        if (eventStart != null)
        {
            if (eventStart.Length > 0)
            {
                // GetRandom is reached only when at least one clip exists.
                SoundManager.Instance.PlaySound(eventStart.GetRandom(), 0.3f);
            }
        }
    }

    public void PlayHitAudio()
    {
        if (hitAudio != null)
        {
            if (hitAudio.Length > 0)
            {
                SoundManager.Instance.PlaySound(hitAudio.GetRandom(), 0.3f);
            }
        }
    }

    public void PlayDeathAudio()
    {
        if (deathAudio != null)
        {
            if (deathAudio.Length > 0)
            {
                SoundManager.Instance.PlaySound(deathAudio.GetRandom(), 0.3f);
            }
        }
    }

    public void PlayProgressAudio()
    {
        if (incidentProgressAudio != null)
        {
            if (incidentProgressAudio.Length > 0)
            {
                SoundManager.Instance.PlaySound(incidentProgressAudio.GetRandom(), 0.3f);
            }
        }
    }
}
