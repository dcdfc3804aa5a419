/*
 * With a value of 0.25, the player gains a quarter of Constants.MaxForm in form and a quarter of
 * Constants.MaxEnergy in energy on every Apply. It has no target or durability, so its saved XML
 * holds only type, source and value.
 */
using System.Xml.Linq;

namespace ObjectPersistence
{
    /// <summary>
    /// Raises both form and energy by a fraction of their maximum. Instant.
    /// </summary>
    public class PlayerStateBoostEffect : AbstractEffect
    {
        public PlayerStateBoostEffect(float value) : base(value, null, null) { }
        public PlayerStateBoostEffect(XElement element) : base(element) { }

        public override EffectType EffectType { get { return EffectType.PlayerStateBoostEffect; } }
        protected override bool IsLasting { get { return false; } }

        protected override void OnApply()
        {
            IPlayer player = CYVERAGameState.Instance.HumanPlayer;
            player.IncreaseFormInGame(m_value * Constants.MaxForm);
            player.IncreaseEnergy(m_value * Constants.MaxEnergy);
        }
    }
}
