/// <summary>
/// Enums for incident prize kinds and generator level rarity tiers.
/// </summary>
public static class ClickerConstants
{
    public enum Prize
    {
        Cash,
        Shares,
        Gold
    }

    public enum Rarity
    {
        Common,
        Silver,
        Gold,
        Platinum
    }
}
