using System.Xml.Linq;

namespace ObjectPersistence
{
    /// <summary>
    /// Raises the human player's form by a fraction of the maximum. Instant.
    /// </summary>
    public class FormBoostEffect : AbstractEffect
    {
        public FormBoostEffect(float value) : base(value, null, null) { }
        public FormBoostEffect(XElement element) : base(element) { }

        public override EffectType EffectType { get { return EffectType.FormBoostEffect; } }
        protected override bool IsLasting { get { return false; } }

        protected override void OnApply()
        {
            IPlayer player = CYVERAGameState.Instance.HumanPlayer;
            player.IncreaseFormInGame(m_value * Constants.MaxForm);
        }
    }
}
