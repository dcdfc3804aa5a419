using System.Xml.Linq;

namespace ObjectPersistence
{
    /// <summary>
    /// Lasting; acts through its presence in ActiveEffects (see GetEffectValueSum).
    /// </summary>
    public class EnergyLossReductionEffect : AbstractEffect
    {
        public EnergyLossReductionEffect(float value) : base(value, null, null) { }
        public EnergyLossReductionEffect(XElement element) : base(element) { }

        public override EffectType EffectType { get { return EffectType.EnergyLossReductionEffect; } }
    }
}
