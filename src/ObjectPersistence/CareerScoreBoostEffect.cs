using System.Xml.Linq;

namespace ObjectPersistence
{
    /// <summary>
    /// Lasting for its durability; acts through its presence in ActiveEffects.
    /// </summary>
    public class CareerScoreBoostEffect : AbstractEffect
    {
        public CareerScoreBoostEffect(int value, int durabilityAmount, string durabilityType)
            : base(value, null, MakeDurability(durabilityAmount, durabilityType)) { }
        public CareerScoreBoostEffect(XElement element) : base(element) { }

        public override EffectType EffectType { get { return EffectType.CareerScoreBoostEffect; } }
    }
}
