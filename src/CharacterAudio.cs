using UnityEngine;

public class CharacterAudio : MonoBehaviour
{
    public AudioClip[] Clips;
    public float Volume;

    /// <summary>
    /// A frozen character makes no sound.
    /// </summary>
    public bool Enabled { get; set; } = true;

    public void PlayRandomClip()
    {
        if (Enabled && Clips.Length > 0)
        {
            SoundManager.Instance.PlaySound(Clips.GetRandom(), Volume);
        }
    }
}
