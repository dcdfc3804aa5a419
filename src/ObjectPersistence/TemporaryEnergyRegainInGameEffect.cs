using System.Xml.Linq;

namespace ObjectPersistence
{
    /// <summary>
    /// Lasting for its durability; the value is a fraction of the maximum energy.
    /// </summary>
    public class TemporaryEnergyRegainInGameEffect : AbstractEffect
    {
        public TemporaryEnergyRegainInGameEffect(float value, int durabilityAmount, DurabilityType durabilityType)
            : base(value, null, new Durability(durabilityAmount, new DurabilityType[] { durabilityType })) { }
        public TemporaryEnergyRegainInGameEffect(XElement element) : base(element) { }

        public override EffectType EffectType { get { return EffectType.TemporaryEnergyRegainInGameEffect; } }
    }
}
