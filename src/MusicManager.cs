using UnityEngine;

public enum MusicTrackType
{
    MainTheme,
    Incident
}

public class MusicManager : SingletonInstance<MusicManager>
{
    public AudioClip MainTheme;
    public float Volume;

    private AudioSource m_source;

    /// <summary>
    /// Starts the main theme unless it already plays; restart plays it from the top. The fade is
    /// not kept: a source here starts at its volume.
    /// </summary>
    public void PlayMainTheme(bool restart, bool fade)
    {
        if (m_source == null)
        {
            m_source = gameObject.AddComponent<AudioSource>();
            m_source.loop = true;
        }

        if (restart || !m_source.isPlaying)
        {
            m_source.clip = MainTheme;
            m_source.volume = Volume;
            m_source.Play();
        }
    }
}
