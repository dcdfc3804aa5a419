namespace ObjectPersistence
{
    /// <summary>
    /// A currency pack: EffectValue is the amount of premium currency. Instant.
    /// </summary>
    public class MLBuckPurchaseEffect : AbstractEffect
    {
        public MLBuckPurchaseEffect(int amount) : base(amount, null, null) { }

        public override EffectType EffectType { get { return EffectType.MLBuckPurchase; } }
        protected override bool IsLasting { get { return false; } }

        protected override void OnApply()
        {
            CYVERAGameState.Instance.MLBucks += (long)m_value;
        }
    }
}
