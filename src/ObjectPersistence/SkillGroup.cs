/*
 * Groups a player's skills by area and derives group values from them: average level, average
 * potential, gear boost, and the purchase cost of further levels. Purchase raises every skill by
 * the fraction the group average needs to reach its next whole level, while training hands the
 * group to the training store.
 */
using System.Collections.Generic;
using ObjectPersistence;
using UnityEngine;

namespace ObjectPersistence {
	public class SkillGroup {
		public readonly SkillGroupType GroupType;
		public readonly Skill[] Skills;
		public readonly IPlayer Player;
		/// <summary>
		/// Filled once by the static constructor: three skills per group, and OVR alone for None.
		/// </summary>
		public static readonly Dictionary<SkillGroupType, SkillType[]> SkillsForGroup;

		public SkillGroup(SkillGroupType type, IPlayer player)
		{
			GroupType = type;
			Skills = player.GetSkillsInGroup(type);
			Player = player;
		}

		public SkillGroup(SkillGroupType type, Skill[] skills, IPlayer player)
		{
			GroupType = type;
			Skills = skills;
			Player = player;
		}

		static SkillGroup()
		{
			var dict = new Dictionary<SkillGroupType, SkillType[]>();
			dict.Add(SkillGroupType.None, new SkillType[1] { SkillType.OVR });
			dict.Add(SkillGroupType.Batting, new SkillType[3] { SkillType.CON, SkillType.POW, SkillType.VIS });
			dict.Add(SkillGroupType.Fielding, new SkillType[3] { SkillType.CAT, SkillType.THR, SkillType.JMP });
			dict.Add(SkillGroupType.Pitching, new SkillType[3] { SkillType.VEL, SkillType.CUR, SkillType.CTL });
			dict.Add(SkillGroupType.Running, new SkillType[3] { SkillType.SPD, SkillType.STL, SkillType.SLD });

			SkillsForGroup = dict;
		}

		public int GetGearBoost()
		{
			float gearBoost = 0;
			foreach (Skill skill in Skills)
			{
				gearBoost += skill.GetGearBoost();
			}
			// Divides the summed boosts by three and rounds up, e.g. boosts 1, 2 and 2 give 5 / 3,
			// so 2.
			return Mathf.CeilToInt(gearBoost / 3.0f);
		}

		public int ToLevel()
		{
			return Mathf.FloorToInt(ToLevelFloat());
		}

		public float ToLevelFloat()
		{
			// get the average level for the skills in the group
			float skillLevel = 0;
			foreach (Skill skill in Skills)
			{
				skillLevel += skill.ToLevelFloat(false);
			}
			// Average over the group's skills.
			skillLevel /= Skills.Length;

			return skillLevel;
		}

		public int PotentialToLevel()
		{
			return Mathf.FloorToInt(PotentialToLevelFloat());
		}

		public float PotentialToLevelFloat()
		{
			// get the average potential level for the skills in the group
			float skillLevel = 0;
			foreach (Skill skill in Skills)
			{
				skillLevel += skill.valueToLevelFloat(skill.RawValuePotential);
			}
			skillLevel /= Skills.Length;

			return skillLevel;
		}

		public Cost CostToPurchaseLevel()
		{
			// Level 4.3 gives ToLevel 4 and a fraction of 0.7, so the cost is ceil(5 ×
			// 0.7^0.952381) = ceil(3.56) = 4.
			return new Cost(Mathf.Ceil((this.ToLevel() + 1) * Mathf.Pow(percentageNeededForNextLevel(), (float)0.952381)), CurrencyType.MLBucks, 0);
		}

		// this function isn't totally accurate but where the error counts is mainly in determining the first level
		// so we determine that independently and then treat each subsequent level as a full level
		public Cost CostToPurchaseLevels(int numLevels)
		{
			if (numLevels == 0)
			{
				return new Cost(0, CurrencyType.MLBucks, 0);
			}

			int currentLevel = this.ToLevel();
			float percentageNeededThisLevel = percentageNeededForNextLevel();
			Cost totalCost = new Cost(0, CurrencyType.MLBucks, 0);
			// Only the first pass uses the fractional remainder; later passes cost level + 1 each.
			// From level 4.3, three levels cost 4 + 6 + 7 = 17. A negative count skips the loop
			// and costs zero.
			while (numLevels > 0)
			{
				totalCost.Amount += Mathf.Ceil((currentLevel + 1) * Mathf.Pow(percentageNeededThisLevel, (float)0.952381));
				numLevels--;
				currentLevel++;
				percentageNeededThisLevel = 1;
			}

			return totalCost;
		}


		public void IncreaseViaTraining(DataManager dataManager)
		{
			dataManager.TrainingStore.Train(Player, GroupType);
		}

		public void IncreaseViaPurchase()
		{
			float percentageNeededThisLevel = percentageNeededForNextLevel();

			foreach (Skill skill in Skills)
			{
				float levelFloat = skill.ToLevelFloat(false);
				// Each skill gets the same level increment, converted back to a raw value and
				// rounded up, so the group average reaches its next whole level.
				skill.RawValue = Mathf.CeilToInt(Skill.LevelToRawValue(levelFloat + percentageNeededThisLevel));
			}
		}

		public float percentageNeededForNextLevel()
		{
			float currentLevel = ToLevelFloat();
			// Distance to the next whole level, e.g. 4.3 gives 0.7; an exact whole level gives 0.
			return Mathf.Ceil(currentLevel) - currentLevel;
		}
	}
}
