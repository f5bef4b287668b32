/*
 * Keeps active only the object at the level's rarity index; a rarity past the array end leaves all
 * off.
 */
using UnityEngine;

public class RarityImageSwap : MonoBehaviour
{
    /// <summary>
    /// One per rarity, by ClickerConstants.Rarity.
    /// </summary>
    public GameObject[] RarityObjects;

    public void RefreshRarity(CurrencyGenerator.Level level)
    {
        for (int i = 0; i < RarityObjects.Length; i++)
        {
            RarityObjects[i].SetActive(i == (int)level.Rarity);
        }
    }
}
