using System.Xml.Linq;

namespace ObjectPersistence
{
    /// <summary>
    /// Lasting; acts through its presence in ActiveEffects (see GetEffectValueSum).
    /// </summary>
    public class ExtraSpinEffect : AbstractEffect
    {
        public ExtraSpinEffect(int value) : base(value, null, null) { }
        public ExtraSpinEffect(XElement element) : base(element) { }

        public override EffectType EffectType { get { return EffectType.ExtraSpinEffect; } }
    }
}
