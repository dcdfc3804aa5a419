/*
 * Adds the float value to Skill.Buff on each target skill and later subtracts it from the same
 * remembered skills; with a value of 0.1, each buff rises by 0.1 and falls back by 0.1. The target
 * string is resolved once, at apply time.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace ObjectPersistence
{
    /// <summary>
    /// Scales the human player's target skills (Skill.Buff) while active.
    /// </summary>
    public class PlayerSkillBuffEffect : AbstractEffect
    {
        private List<Skill> m_skills = new List<Skill>();

        public PlayerSkillBuffEffect(float value, string target, int durabilityAmount, string durabilityType)
            : base(value, target, MakeDurability(durabilityAmount, durabilityType)) { }
        public PlayerSkillBuffEffect(XElement element) : base(element) { }

        public override EffectType EffectType { get { return EffectType.PlayerSkillBuffEffect; } }

        protected override void OnApply()
        {
            m_skills = TargetSkills(CYVERAGameState.Instance.HumanPlayer);
            m_skills.ForEach(s => s.Buff += m_value);
        }

        protected override void OnRemove()
        {
            m_skills.ForEach(s => s.Buff -= m_value);
            m_skills = new List<Skill>();
        }
    }
}
