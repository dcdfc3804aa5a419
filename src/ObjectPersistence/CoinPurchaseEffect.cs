namespace ObjectPersistence
{
    /// <summary>
    /// A currency pack: EffectValue is the amount of coins. Instant.
    /// </summary>
    public class CoinPurchaseEffect : AbstractEffect
    {
        public CoinPurchaseEffect(int amount) : base(amount, null, null) { }

        public override EffectType EffectType { get { return EffectType.CoinPurchase; } }
        protected override bool IsLasting { get { return false; } }

        protected override void OnApply()
        {
            CYVERAGameState.Instance.InGameCurrency += (long)m_value;
        }
    }
}
