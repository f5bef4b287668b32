using UnityEngine;

public enum ClickerSound
{
    critterKill
}

/// <summary>
/// Plays each sound on a source of its own, and clears the sources that have finished.
/// </summary>
public class SoundManager : SingletonInstance<SoundManager>
{
    /// <summary>
    /// One per ClickerSound.
    /// </summary>
    public AudioClip[] SoundTypeClips;
    public float SoundTypeVolume;

    public AudioSource PlaySound(AudioClip clip, float volume)
    {
        GameObject sound = new GameObject(clip != null ? clip.name : "Sound");
        sound.transform.SetParent(transform, false);

        AudioSource source = sound.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        source.Play();
        return source;
    }

    public void PlaySoundType(ClickerSound sound)
    {
        PlaySound(SoundTypeClips[(int)sound], SoundTypeVolume);
    }

    private void Update()
    {
        AudioSource[] sources = GetComponentsInChildren<AudioSource>(true);
        for (int i = 0; i < sources.Length; i++)
        {
            if (!sources[i].isPlaying)
            {
                Destroy(sources[i].gameObject);
            }
        }
    }
}
