using System.Xml.Linq;

namespace ObjectPersistence
{
    /// <summary>
    /// Lasting boost to training of a skill group or a single skill (Target holds its name): raises
    /// the human player's Skill.TrainingBuff while active.
    /// </summary>
    public class BoostTrainingEffect : AbstractEffect
    {
        public BoostTrainingEffect(float value, SkillGroupType skillGroup) : base(value, skillGroup.ToString(), null) { }
        public BoostTrainingEffect(float value, SkillType skill) : base(value, skill.ToString(), null) { }
        public BoostTrainingEffect(XElement element) : base(element) { }

        public override EffectType EffectType { get { return EffectType.BoostTrainingEffect; } }

        protected override void OnApply() { TargetSkills(CYVERAGameState.Instance.HumanPlayer).ForEach(s => s.TrainingBuff += m_value); }

        protected override void OnRemove() { TargetSkills(CYVERAGameState.Instance.HumanPlayer).ForEach(s => s.TrainingBuff -= m_value); }
    }
}
