using System;

/// <summary>
/// One room's business in one sector: what it is called, how many it has and its level.
/// </summary>
[Serializable]
public class CurrencyGenerator
{
    [Serializable]
    public class Level
    {
        public int StarCount;
        public int XP;
        public int NextXP;
        public ClickerConstants.Rarity Rarity;
    }

    public string ItemName;
    public int CurrentCount;
    public Level CurrentLevel;
    /// <summary>
    /// The environment (sector) the generator belongs to.
    /// </summary>
    public int GeneratorListIndex;
    public bool IsPurchased;
}
