/*
 * Update runs separate timers for regular presents and guest templates, and both pass a template
 * to Spawn. Spawn instantiates it, appends its FairiePresent to m_presents and initialises it with
 * the current sector. Every listed present gets UpdatePresent each frame until RemovePresent drops
 * it, and CreatePrize particles are destroyed after ParticleLifetime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns presents into the current sector and walks them each frame, and spawns a guest monster
/// every SpecialEnemySpawnFrequency seconds while it has guest-monster templates.
/// </summary>
public class FairieManager : SingletonInstance<FairieManager>
{
    public GameObject[] PresentTemplates;
    public GameObject[] HitParticleTemplates;
    public GameObject[] DeathParticleTemplates;

    [Tooltip("Seconds between two presents")]
    public float PresentSpawnInterval;
    public float PresentAliveTime;
    public int MaxPresents;
    [Tooltip("Seconds a prize's particles last")]
    public float ParticleLifetime;

    public AudioClip[] FairieSounds;
    public float FairieVolume;

    /// <summary>
    /// Seconds between two guest monsters.
    /// </summary>
    public double SpecialEnemySpawnFrequency;

    /// <summary>
    /// Presents and guest monsters share this list in spawn order, so guests count toward
    /// MaxPresents, though only the regular spawn checks the cap.
    /// </summary>
    private readonly List<FairiePresent> m_presents = new List<FairiePresent>();
    private List<GameObject> m_specialTemplates;
    private float m_presentTimer;
    private double m_specialTimer;

    private void Update()
    {
        m_presentTimer += Time.deltaTime;
        // The timer keeps growing while the cap is full, so a present appears on the first frame a
        // slot frees; for example, with an interval of 5 and a slot freed at 12 seconds, it spawns
        // at once.
        if (m_presentTimer >= PresentSpawnInterval && m_presents.Count < MaxPresents)
        {
            m_presentTimer = 0f;
            Spawn(PresentTemplates.GetRandom());
        }

        if (m_specialTemplates != null && m_specialTemplates.Count > 0)
        {
            m_specialTimer += Time.deltaTime;
            if (m_specialTimer >= SpecialEnemySpawnFrequency)
            {
                m_specialTimer = 0;
                Spawn(m_specialTemplates.GetRandom());
            }
        }

        // Loops over a copy, so the list may change, for example through RemovePresent, while
        // presents update.
        FairiePresent[] presents = m_presents.ToArray();
        for (int i = 0; i < presents.Length; i++)
        {
            presents[i].UpdatePresent();
        }
    }

    private void Spawn(GameObject template)
    {
        FairiePresent present = Instantiate(template).GetComponent<FairiePresent>();
        m_presents.Add(present);
        present.Initialise(this, Sector.Instance.SectorIndex, PresentAliveTime);
    }

    public FairiePresent GetEarliestSpawnedFairy(int sector)
    {
        // Add appends, so the first match is the earliest spawned present still listed for that
        // sector; null if none.
        return m_presents.Find(x => x.SectorIndex == sector);
    }

    public void PlayFairieSound()
    {
        SoundManager.Instance.PlaySound(FairieSounds.GetRandom(), FairieVolume);
    }

    public void RemovePresent(FairiePresent present)
    {
        m_presents.Remove(present);
    }

    /// <summary>
    /// One of the templates at the locator, gone after ParticleLifetime seconds.
    /// </summary>
    public void CreatePrize(FairiePresent present, GameObject[] templates, Transform locator, int sector)
    {
        GameObject prize = Instantiate(templates.GetRandom());
        prize.transform.SetParent(locator, false);
        TimedDestroy(ParticleLifetime, prize);
    }

    public void TimedDestroy(float seconds, GameObject target)
    {
        StartCoroutine(DestroyAfter(seconds, target));
    }

    private IEnumerator DestroyAfter(float seconds, GameObject target)
    {
        yield return new WaitForSeconds(seconds);

        Destroy(target);
    }

    /// <summary>
    /// Null or an empty list stops the guest monsters.
    /// </summary>
    public void SetSpecialPresent(List<GameObject> templates)
    {
        // Resetting the timer means the first guest from a new list comes a full
        // SpecialEnemySpawnFrequency later.
        m_specialTemplates = templates;
        m_specialTimer = 0;
    }
}
