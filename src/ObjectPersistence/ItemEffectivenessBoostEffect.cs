using System.Xml.Linq;

namespace ObjectPersistence
{
    /// <summary>
    /// Lasting; acts through its presence in ActiveEffects (see GetEffectValueSum).
    /// </summary>
    public class ItemEffectivenessBoostEffect : AbstractEffect
    {
        public ItemEffectivenessBoostEffect(float value) : base(value, null, null) { }
        public ItemEffectivenessBoostEffect(XElement element) : base(element) { }

        public override EffectType EffectType { get { return EffectType.ItemEffectivenessBoostEffect; } }
    }
}
