using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The sector on show: on a change each room takes its generator for the new sector, the trophies
/// are counted, and then listeners hear the new index.
/// </summary>
public class Sector : SingletonInstance<Sector>
{
    public Transform[] PresentLocators;
    public Transform SpecialPresentLocator;
    public RarityTrophyController TrophyController;

    public event Action<int> OnSectorIndexChangedEvent;

    public int SectorIndex { get; private set; }
    public Room[] Rooms { get; private set; }

    private void Awake()
    {
        Rooms = GetComponentsInChildren<Room>(true);
    }

    /// <summary>
    /// The first sector is set once every Start has run, so the environment pool is ready for it.
    /// </summary>
    private IEnumerator Start()
    {
        yield return null;

        SetSectorIndex(SectorIndex);
    }

    public void SetSectorIndex(int index)
    {
        SectorIndex = index;

        for (int i = 0; i < Rooms.Length; i++)
        {
            Rooms[i].SetController(Rooms[i].Controllers[index]);
        }

        if (TrophyController != null)
        {
            TrophyController.SetupTrophies(index, CountAtLeast(ClickerConstants.Rarity.Silver), CountAtLeast(ClickerConstants.Rarity.Gold), CountAtLeast(ClickerConstants.Rarity.Platinum));
        }

        if (OnSectorIndexChangedEvent != null)
        {
            OnSectorIndexChangedEvent(index);
        }
    }

    private int CountAtLeast(ClickerConstants.Rarity rarity)
    {
        int count = 0;
        for (int i = 0; i < Rooms.Length; i++)
        {
            if (Rooms[i].Controller.CurrentLevel.Rarity >= rarity)
            {
                count++;
            }
        }
        return count;
    }
}
