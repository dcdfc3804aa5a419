/*
 * Cross-training entry from a training skill to a target skill through a multiplier; its Type is
 * always Skill.
 */
using System;
using SmartFoxClientAPI.Data;

namespace ObjectPersistence
{
	public class SkillCrossTraining : ICrossTraining
	{
		public SkillType TrainingSkill;
		public SkillType Skill;

		public SkillCrossTraining()
		{
		}

		#region ICrossTraining implementation

		public float Multiplier { get; set; }
		private static TrainingType _type = TrainingType.Skill;
		public TrainingType Type { get { return _type; } }

		#endregion
	}
}
