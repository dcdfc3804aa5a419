/*
 * Cross-training entry from a skill group to a target skill through a multiplier; its Type is
 * always SkillGroup for every instance.
 */
using System;
using SmartFoxClientAPI.Data;

namespace ObjectPersistence
{
	public class SkillGroupCrossTraining : ICrossTraining
	{
		public SkillGroupType TrainingSkillGroup;
		public SkillType Skill;

		public SkillGroupCrossTraining()
		{
		}

		#region ICrossTraining implementation

		public float Multiplier { get; set; }
		private static TrainingType _type = TrainingType.SkillGroup;
		public TrainingType Type { get { return _type; } }

		#endregion
	}
}
