using System.Xml.Linq;

namespace ObjectPersistence
{
    /// <summary>
    /// Lasting; acts through its presence in ActiveEffects (see GetEffectValueSum).
    /// </summary>
    public class TrainingFormIncreaseEffect : AbstractEffect
    {
        public TrainingFormIncreaseEffect(float value) : base(value, null, null) { }
        public TrainingFormIncreaseEffect(XElement element) : base(element) { }

        public override EffectType EffectType { get { return EffectType.TrainingFormIncreaseEffect; } }
    }
}
