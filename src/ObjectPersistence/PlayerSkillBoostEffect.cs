/*
 * Remembers the skills it changed, so removal undoes exactly those even if the player's skill set
 * changed in the meantime. The value is cut to an int both ways, so 2.7 adds and removes 2.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace ObjectPersistence
{
    /// <summary>
    /// Adds whole levels (Skill.Boost) to the human player's target skills while active.
    /// </summary>
    public class PlayerSkillBoostEffect : AbstractEffect
    {
        private List<Skill> m_skills = new List<Skill>();

        public PlayerSkillBoostEffect(float value, string target, int durabilityAmount, string durabilityType)
            : base(value, target, MakeDurability(durabilityAmount, durabilityType)) { }
        public PlayerSkillBoostEffect(XElement element) : base(element) { }

        public override EffectType EffectType { get { return EffectType.PlayerSkillBoostEffect; } }

        protected override void OnApply()
        {
            m_skills = TargetSkills(CYVERAGameState.Instance.HumanPlayer);
            m_skills.ForEach(s => s.Boost += (int)m_value);
        }

        protected override void OnRemove()
        {
            m_skills.ForEach(s => s.Boost -= (int)m_value);
            // Cleared so a second OnRemove call has nothing left to subtract.
            m_skills = new List<Skill>();
        }
    }
}
