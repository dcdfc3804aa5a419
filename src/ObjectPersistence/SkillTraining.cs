/*
 * Training that targets one skill, with a base effect and a day-multiplier table; GetTrainingType
 * always reports Skill.
 */
using SmartFoxClientAPI.Data;

namespace ObjectPersistence
{
	public class SkillTraining : AbstractTraining
	{
		public SkillType Skill { get; set; }

		public SkillTraining(float baseEffect, SkillType skill, float[] dayMultiplers) : base(baseEffect, dayMultiplers)
		{
			Skill = skill;
		}

		public override TrainingType GetTrainingType ()
		{
			return TrainingType.Skill;
		}
	}
}
