/*
 * Unlocks training for the skill group or single skill named by the effect's target, adding it
 * once to the game state's unlock lists when applied.
 */
using System.Xml.Linq;

namespace ObjectPersistence
{
    /// <summary>
    /// Unlocks training of a skill group or a single skill. Instant: the unlock lists are saved.
    /// </summary>
    public class UnlockTrainingEffect : AbstractEffect
    {
        /// <summary>
        /// The target is the enum name; the value is 0 and there is no durability.
        /// </summary>
        public UnlockTrainingEffect(SkillGroupType skillGroup) : base(0f, skillGroup.ToString(), null) { }
        public UnlockTrainingEffect(SkillType skill) : base(0f, skill.ToString(), null) { }
        public UnlockTrainingEffect(XElement element) : base(element) { }

        public override EffectType EffectType { get { return EffectType.UnlockTrainingEffect; } }
        /// <summary>
        /// Not lasting, and OnRemove is not overridden, so nothing here takes the unlock back.
        /// </summary>
        protected override bool IsLasting { get { return false; } }

        protected override void OnApply()
        {
            CYVERAGameState state = CYVERAGameState.Instance;
            SkillGroupType group;
            SkillType skill;
            // The group is tried first, so a target the group parse accepts never reaches the
            // skill branch; a target neither parse accepts does nothing.
            if (TryParse(m_target, out group))
            {
                // The Contains checks keep each list free of duplicates, so applying the same
                // unlock twice changes nothing.
                if (!state.UnlockedSkillGroupTraining.Contains(group))
                {
                    state.UnlockedSkillGroupTraining.Add(group);
                }
            }
            else if (TryParse(m_target, out skill) && !state.UnlockedSkillTraining.Contains(skill))
            {
                state.UnlockedSkillTraining.Add(skill);
            }
        }
    }
}
