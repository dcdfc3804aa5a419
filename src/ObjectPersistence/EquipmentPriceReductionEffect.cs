using System.Xml.Linq;

namespace ObjectPersistence
{
    /// <summary>
    /// Lasting; acts through its presence in ActiveEffects (see GetEffectValueSum).
    /// </summary>
    public class EquipmentPriceReductionEffect : AbstractEffect
    {
        public EquipmentPriceReductionEffect(float value) : base(value, null, null) { }
        public EquipmentPriceReductionEffect(XElement element) : base(element) { }

        public override EffectType EffectType { get { return EffectType.EquipmentPriceReductionEffect; } }
    }
}
