/*
 * Plain mutable record of a player's latest training and its streak.
 */
namespace ObjectPersistence
{
	public class PlayerTraining
	{
		public int ConsecutiveTrainingDays;

		public TrainingType MostRecentTraining;

		public BallGameDate LastTrainingDate;
		
		public SkillGroupType MostRecentSkillGroupTrained;
	}
}
