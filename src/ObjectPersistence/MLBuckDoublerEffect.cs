namespace ObjectPersistence
{
    /// <summary>
    /// Sets the premium-currency doubler flag. Instant; the flag is saved.
    /// </summary>
    public class MLBuckDoublerEffect : AbstractEffect
    {
        public MLBuckDoublerEffect() : base(0f, null, null) { }

        public override EffectType EffectType { get { return EffectType.MLBuckDoubler; } }
        protected override bool IsLasting { get { return false; } }

        protected override void OnApply()
        {
            CYVERAGameState.Instance.HasMLBuckDoubler = true;
        }
    }
}
