/*
 * Training whose TrainingType is fixed at construction and returned unchanged, alongside its base
 * effect and day multipliers.
 */
using SmartFoxClientAPI.Data;

namespace ObjectPersistence
{
	public class BasicTraining : AbstractTraining
	{
		
		public BasicTraining(float baseEffect, TrainingType type, float[] consecutiveDays) : base(baseEffect, consecutiveDays)
		{
			_type = type;
		}

		public override TrainingType GetTrainingType()
		{
			return _type;
		}

		private TrainingType _type;
	}
}
