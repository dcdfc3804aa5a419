/*
 * While active, adds the effect value to the Buff of the targeted skills of every player on the
 * human player's team, and on removal subtracts it from those same skill objects.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace ObjectPersistence
{
    /// <summary>
    /// Scales the target skills (Skill.Buff) of every player on the human player's team while
    /// active.
    /// </summary>
    public class TeamSkillBuffEffect : AbstractEffect
    {
        /// <summary>
        /// Skills touched by the last apply; removal works from this list, so players who join the
        /// team afterwards are never debuffed.
        /// </summary>
        private List<Skill> m_skills = new List<Skill>();

        public TeamSkillBuffEffect(float value, string target, int durabilityAmount, string durabilityType)
            : base(value, target, MakeDurability(durabilityAmount, durabilityType)) { }
        public TeamSkillBuffEffect(XElement element) : base(element) { }

        public override EffectType EffectType { get { return EffectType.TeamSkillBuffEffect; } }

        protected override void OnApply()
        {
            m_skills = new List<Skill>();
            foreach (IPlayer player in CYVERAGameState.Instance.HumanPlayer.Team.GetPlayers())
            {
                m_skills.AddRange(TargetSkills(player));
            }
            m_skills.ForEach(s => s.Buff += m_value);
        }

        protected override void OnRemove()
        {
            m_skills.ForEach(s => s.Buff -= m_value);
            // Emptied so a second removal changes nothing.
            m_skills = new List<Skill>();
        }
    }
}
