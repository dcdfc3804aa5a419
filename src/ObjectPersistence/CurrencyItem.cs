namespace ObjectPersistence
{
    /// <summary>
    /// A currency pack or doubler: bought with coins, bucks or real money, it carries one effect.
    /// </summary>
    public class CurrencyItem
    {
        public string Title;
        public string Description;
        public string IconName;
        public string ProductID;
        public Cost Cost;
        public IEffect Effect;
    }
}
