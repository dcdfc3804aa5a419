namespace ObjectPersistence
{
    /// <summary>
    /// Tiers rise in order towards CYVERA, which is the highest value.
    /// </summary>
    public enum Tier
    {
        A_Advanced,
        AA,
        AAA,
        CYVERA
    }
}
