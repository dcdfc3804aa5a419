using System.Xml.Linq;

namespace ObjectPersistence
{
    /// <summary>
    /// Lasting for its durability; the value is a fraction of the maximum energy.
    /// </summary>
    public class EnergyRegainIncreaseEffect : AbstractEffect
    {
        public EnergyRegainIncreaseEffect(float value, int durabilityAmount, DurabilityType durabilityType)
            : base(value, null, new Durability(durabilityAmount, new DurabilityType[] { durabilityType })) { }
        public EnergyRegainIncreaseEffect(XElement element) : base(element) { }

        public override EffectType EffectType { get { return EffectType.EnergyRegainIncreaseEffect; } }
    }
}
