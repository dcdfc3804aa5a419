using System.Xml.Linq;

namespace ObjectPersistence
{
    /// <summary>
    /// Lasting; acts through its presence in ActiveEffects (see GetEffectValueSum).
    /// </summary>
    public class EnergyOverloadEffect : AbstractEffect
    {
        public EnergyOverloadEffect(float value) : base(value, null, null) { }
        public EnergyOverloadEffect(XElement element) : base(element) { }

        public override EffectType EffectType { get { return EffectType.EnergyOverloadEffect; } }
    }
}
