/*
 * Training aimed at a league and player role group, built from a base effect and a day-multiplier
 * table; GetTrainingType always reports PlayerRoleGroup.
 */
using SmartFoxClientAPI.Data;

namespace ObjectPersistence
{
	public class AllTraining : AbstractTraining
	{
		public string League { get; set; }

		public PlayerRoleGroup RoleGroup { get; set; }

		public AllTraining(float baseEffect, string league, PlayerRoleGroup roleGroup, float[] dayMultipliers) : base(baseEffect, dayMultipliers)
		{
			League = league;
			RoleGroup = roleGroup;
		}

		#region implemented abstract members of AbstractTraining

		public override TrainingType GetTrainingType()
		{
			return TrainingType.PlayerRoleGroup;
		}

		#endregion
	}
}
