/*
 * Base for training kinds: holds a base effect and a per-day multiplier table, and each subclass
 * reports its own TrainingType.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using SmartFoxClientAPI.Data;

namespace ObjectPersistence
{
	public abstract class AbstractTraining
	{
		public AbstractTraining(float baseEffect, float[] consecutiveTraining)
		{
			BaseEffect = baseEffect;
			_consecutiveTraining = new List<float>(consecutiveTraining);
		}

		public abstract TrainingType GetTrainingType();

		protected List<float> _consecutiveTraining;

		public float BaseEffect { get; set; }

		/// <summary>
		/// Days beyond the table use its last entry, and zero or negative days or an empty table
		/// give 0. Example: with table {1.0, 1.2, 1.5} and 5 days, the count is clamped to 3, which
		/// gives 1.5.
		/// </summary>
		public float ConsecutiveDaysMultiplier(int numberOfDays)
		{
			float ret = 0.0f;
			if (numberOfDays > _consecutiveTraining.Count())
			{
				numberOfDays = _consecutiveTraining.Count();
			}
			if (numberOfDays > 0)
			{
				ret = _consecutiveTraining[numberOfDays - 1];
			}

			return ret;
		}
	}
}
