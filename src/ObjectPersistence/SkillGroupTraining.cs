/*
 * Training that targets a skill group, built from a base effect and a day-multiplier table;
 * GetTrainingType always reports SkillGroup, whatever the group.
 */
using SmartFoxClientAPI.Data;

namespace ObjectPersistence
{
	public class SkillGroupTraining : AbstractTraining
	{
		public SkillGroupType SkillGroup { get; set; }

		public SkillGroupTraining(float baseEffect, SkillGroupType skillGroup, float[] dayMultipliers) : base(baseEffect, dayMultipliers)
		{
			SkillGroup = skillGroup;
		}

		#region implemented abstract members of AbstractTraining
		public override TrainingType GetTrainingType()
		{
			return TrainingType.SkillGroup;
		}

		#endregion
	}
}
