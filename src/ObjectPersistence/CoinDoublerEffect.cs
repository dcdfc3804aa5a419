namespace ObjectPersistence
{
    /// <summary>
    /// Sets the coin doubler flag. Instant; the flag is saved.
    /// </summary>
    public class CoinDoublerEffect : AbstractEffect
    {
        public CoinDoublerEffect() : base(0f, null, null) { }

        public override EffectType EffectType { get { return EffectType.CoinDoubler; } }
        protected override bool IsLasting { get { return false; } }

        protected override void OnApply()
        {
            CYVERAGameState.Instance.HasCoinDoubler = true;
        }
    }
}
