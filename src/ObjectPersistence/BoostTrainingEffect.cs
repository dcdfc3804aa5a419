using System.Xml.Linq;

namespace ObjectPersistence
{
    /// <summary>
    /// Lasting boost to training of a skill group or a single skill (Target holds its name);
    /// acts through its presence in ActiveEffects.
    /// </summary>
    public class BoostTrainingEffect : AbstractEffect
    {
        public BoostTrainingEffect(float value, SkillGroupType skillGroup) : base(value, skillGroup.ToString(), null) { }
        public BoostTrainingEffect(float value, SkillType skill) : base(value, skill.ToString(), null) { }
        public BoostTrainingEffect(XElement element) : base(element) { }

        public override EffectType EffectType { get { return EffectType.BoostTrainingEffect; } }
    }
}
