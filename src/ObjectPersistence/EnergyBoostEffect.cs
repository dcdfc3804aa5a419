using System.Xml.Linq;

namespace ObjectPersistence
{
    /// <summary>
    /// Raises the human player's energy by a fraction of the maximum. Instant.
    /// </summary>
    public class EnergyBoostEffect : AbstractEffect
    {
        public EnergyBoostEffect(float value) : base(value, null, null) { }
        public EnergyBoostEffect(XElement element) : base(element) { }

        public override EffectType EffectType { get { return EffectType.EnergyBoostEffect; } }
        protected override bool IsLasting { get { return false; } }

        protected override void OnApply()
        {
            IPlayer player = CYVERAGameState.Instance.HumanPlayer;
            player.IncreaseEnergy(m_value * Constants.MaxEnergy);
        }
    }
}
