/*
 * Cross-training entry linking a player role group and league to a skill through a multiplier; its
 * Type is always PlayerRoleGroup.
 */
using System;
using SmartFoxClientAPI.Data;

namespace ObjectPersistence
{
	public class AllCrossTraining : ICrossTraining
	{
		public PlayerRoleGroup TrainingRoleGroup;
		public string League;
		public SkillType Skill;

		public AllCrossTraining ()
		{ }

		#region ICrossTraining implementation

		public float Multiplier { get; set; }
		private static TrainingType _type = TrainingType.PlayerRoleGroup;
		public TrainingType Type { get { return _type; } }

		#endregion
	}
}
