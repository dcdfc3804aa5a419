/*
 * Cross-training record whose type, skill and multiplier can all be set freely.
 */
using System;
using SmartFoxClientAPI.Data;

namespace ObjectPersistence
{
	public class BasicCrossTraining : ICrossTraining
	{
		public BasicCrossTraining()
		{
		}

		public TrainingType Type { get; set; }
		public SkillType Skill { get; set; }
		public float Multiplier { get; set; }
	}
}
