/*
 * Loads milestone and career-reward definitions from an XML document and turns the human player's
 * stat updates into awarded milestones. A loader must run before AttachEvents hooks
 * PlayerStatUpdated to the player's StatUpdated event, because the handler looks up milestones by
 * the player's role and league. Each update sums the stat over four tiers. It awards seasonal
 * rewards for every multiple crossed and career rewards for every career goal crossed. Awards are
 * queued in a list that callers read through MilestoneAwarded and empty with
 * ClearMilestonesAwarded, and each is also logged as an analytics event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using UnityEngine;

namespace ObjectPersistence {
	/// <summary>
	/// One stat's milestone definition: a seasonal multiple with a reward per tier, and up to ten
	/// career targets indexed by stage minus one; stages with no Goal element keep a target of
	/// zero.
	/// </summary>
	public class Milestone {
		public PlayerStatType statType;
		public int recurringGoal;
		public Dictionary<Tier, Cost> recurringReward = new Dictionary<Tier, Cost>();
		public int[] careerGoals = new int[10];

		public Milestone()
		{
		}

		/// <summary>
		/// Expects a stat attribute, a Recurring child with a multiple attribute and Reward
		/// children keyed by tier, and a Career child whose Goal children carry stage (1 to 10) and
		/// target. A repeated tier throws from Dictionary.Add.
		/// </summary>
		public static Milestone FromXElement(XElement element)
		{
			Milestone newObj = new Milestone();
			newObj.statType = (PlayerStatType)Enum.Parse(typeof(PlayerStatType), element.Attribute("stat").Value);

			XElement recurringElement = element.Element("Recurring");
			newObj.recurringGoal = int.Parse(recurringElement.Attribute("multiple").Value);
			foreach (XElement rewardElement in recurringElement.Elements("Reward").ToArray())
			{
				Tier key = (Tier)Enum.Parse(typeof(Tier), rewardElement.Attribute("tier").Value);
				newObj.recurringReward.Add(key, Cost.CreateCost(rewardElement));
			}

			XElement careerElement = element.Element("Career");
			foreach (XElement goalElement in careerElement.Elements("Goal").ToArray())
			{
				int stage = int.Parse(goalElement.Attribute("stage").Value);
				int value = int.Parse(goalElement.Attribute("target").Value);
				newObj.careerGoals[stage - 1] = value;
			}

			return newObj;
		}
	}

	/// <summary>
	/// Immutable record of one granted reward; IsCareer selects between career and seasonal wording
	/// and images.
	/// </summary>
	public class MilestoneAwarded {
		public readonly PlayerStatType StatType;
		public readonly float StatValue;
		public readonly Cost Reward;
		public readonly Tier Tier;
		public readonly bool IsCareer;

		public MilestoneAwarded(PlayerStatType type, float value, Cost reward, Tier tier, bool isCareer)
		{
			StatType = type;
			StatValue = value;
			Reward = reward;
			IsCareer = isCareer;
			this.Tier = tier;
		}

		public string GetHeader()
		{
			return "MILESTONE";
		}

		public override string ToString()
		{
			// A value of exactly one selects the singular display name of the stat.
			bool isSingle = StatValue == 1;

			if (IsCareer)
			{
				return string.Format("You have been rewarded for surpassing your career goal of {1} {2}!", IsCareer ? "career" : "season",
					StatValue.ToString(), PlayerStat.GetDisplayName(StatType, isSingle), Language.Get("Tier_" + Tier.ToString(), "Terms"));
			}

			return string.Format("You have been rewarded for surpassing your goal of {1} {2}!", IsCareer ? "career" : "season",
					StatValue.ToString(), PlayerStat.GetDisplayName(StatType, isSingle), Language.Get("Tier_" + Tier.ToString(), "Terms"));
		}

		public Texture2D GetTexture()
		{
			// Loads either Trophies/CareerRewardImage or Trophies/SeasonRewardImage from
			// Resources.
			return Resources.Load(string.Format("Trophies/{0}RewardImage", IsCareer ? "Career" : "Season"), typeof(Texture2D)) as Texture2D;
		}
	}

	public class MilestonesStore {
		public enum MilestoneCategory {
			Batters,
			ALPitchers,
			NLPitchers
		}

		/// <summary>
		/// Indexed by stage minus one, so stages in the file must run from 1 to the number of
		/// Reward elements.
		/// </summary>
		private CareerReward[] m_careerRewards;
		private Dictionary<MilestoneCategory, List<Milestone>> m_milestones;
		private List<MilestoneAwarded> m_milestonesAwarded = new List<MilestoneAwarded>();

		public CareerReward[] CareerRewards { get { return m_careerRewards; } }

		public List<MilestoneAwarded> MilestoneAwarded { get { return m_milestonesAwarded; } }

		private void LoadFromDocument(XDocument document)
		{
			XElement[] careerRewardsElements = document.Element("CYVERA").Element("CareerRewards").Elements("Reward").ToArray();
			m_careerRewards = new CareerReward[careerRewardsElements.Length];
			for (int i = 0; i < careerRewardsElements.Length; i++)
			{
				CareerReward instance = CareerReward.FromXElement(careerRewardsElements[i]);
				// A stage outside 1..count throws; a repeated stage overwrites its slot and leaves
				// another slot null.
				m_careerRewards[instance.stage - 1] = instance;
			}

			XElement[] milestonesElements = document.Element("CYVERA").Elements("Milestones").ToArray();
			m_milestones = new Dictionary<MilestoneCategory, List<Milestone>>();
			// Every enum value gets a list, even when its Milestones element is missing, so the
			// dictionary lookup in GetMilestone finds every category.
			foreach (MilestoneCategory category in Enums.Get<MilestoneCategory>())
			{
				// find the category node
				List<Milestone> milestones = new List<Milestone>();
				XElement categoryElement = null;
				// The first Milestones element whose category attribute matches is used; an
				// unknown category name makes Enum.Parse throw.
				for (int i = 0; i < milestonesElements.Length; i++)
				{
					MilestoneCategory elementsCategory = (MilestoneCategory)Enum.Parse(typeof(MilestoneCategory), milestonesElements[i].Attribute("category").Value);
					if (elementsCategory == category)
					{
						categoryElement = milestonesElements[i];
						break;
					}
				}

				if (categoryElement == null)
				{
					Debug.LogWarning("Unable to find milestone category " + category.ToString());
					m_milestones.Add(category, milestones);
					continue;
				}

				// fill the list with all the children of the category node
				XElement[] individualMilestones = categoryElement.Elements("Milestone").ToArray();
				foreach (XElement element in individualMilestones)
				{
					milestones.Add(Milestone.FromXElement(element));
				}

				m_milestones.Add(category, milestones);

			}
		}

		public void LoadFromFile(string pathToFile)
		{
			XDocument document = XDocument.Load(pathToFile);
			LoadFromDocument(document);
		}


		public void LoadFromTextAsset(TextAsset asset)
		{
			XDocument document = XDocument.Parse(asset.text);
			LoadFromDocument(document);
		}

		public void LoadFromString(string text)
		{
			XDocument document = XDocument.Parse(text);
			LoadFromDocument(document);
		}

		public IEnumerator LoadAsCoroutine(string pathToFile)
		{
			// Reads up to 10240 characters per step and yields after each, spreading the file read
			// over frames; parsing and loading happen in a single step at the end.
			char[] buffer = new char[10 * 1024];
			StringBuilder fileText = new StringBuilder();
			XDocument milestonesDocument = null;

			StreamReader fileReader = new StreamReader(pathToFile);
			while (fileReader.Peek() > -1)
			{
				System.Array.Clear(buffer, 0, buffer.Length);
				int charsRead = fileReader.Read(buffer, 0, buffer.Length);
				fileText.Append(buffer, 0, charsRead);
				yield return null;
			}
			fileReader.Close();
			fileReader.Dispose();

			milestonesDocument = XDocument.Parse(fileText.ToString());
			LoadFromDocument(milestonesDocument);
		}

		public void AttachEvents()
		{
			// Removing before adding keeps a single subscription when AttachEvents is called more
			// than once.
			CYVERAGameState.Instance.HumanPlayer.StatUpdated -= PlayerStatUpdated;
			CYVERAGameState.Instance.HumanPlayer.StatUpdated += PlayerStatUpdated;
		}

		public void DettachEvents()
		{
			CYVERAGameState.Instance.HumanPlayer.StatUpdated -= PlayerStatUpdated;
		}

		public void ClearMilestonesAwarded()
		{
			m_milestonesAwarded.Clear();
		}

		private void PlayerStatUpdated(PlayerStatType statType, float newSeasonValue, float newCareerValue, float amount)
		{
			IPlayer player = CYVERAGameState.Instance.HumanPlayer;

			// The event's season and career values are replaced by totals over the four tiers, so
			// milestones count the stat across all of them.
			newSeasonValue = (player.GetSeasonStat(statType, Tier.A_Advanced).Value +
				player.GetSeasonStat(statType, Tier.AA).Value +
				player.GetSeasonStat(statType, Tier.AAA).Value +
				player.GetSeasonStat(statType, Tier.CYVERA).Value);

			newCareerValue = (player.GetStat(statType, Tier.A_Advanced).Value +
				player.GetStat(statType, Tier.AA).Value +
				player.GetStat(statType, Tier.AAA).Value +
				player.GetStat(statType, Tier.CYVERA).Value);

			// Stats with no milestone in the player's category award nothing.
			Milestone milestone = GetMilestone(statType);
			if (milestone == null)
			{
				return;
			}

			// ----- Seasonal Stat ----- //
			int newSeasonVal = Mathf.FloorToInt(newSeasonValue);
			// The value before the update is the new total minus amount, so one update can cross
			// several thresholds.
			int oldSeasonVal = Mathf.FloorToInt(newSeasonValue - amount);

			// Every whole value in (old, new] divisible by recurringGoal earns the seasonal reward
			// for the team's current tier; e.g. goal 5, old 8, new 12 checks 9 to 12 and awards
			// once at 10. The reward dictionary needs an entry for that tier.
			for (int newSeasonCheck = oldSeasonVal + 1; newSeasonCheck <= newSeasonVal; newSeasonCheck++)
			{
				if (newSeasonCheck % milestone.recurringGoal == 0)
				{
					RewardPlayer(new MilestoneAwarded(statType, newSeasonCheck,
						milestone.recurringReward[player.Team.TeamTier], player.Team.TeamTier, false));
				}
			}

			// ----- Career Stat ----- //
			int newCareerVal = Mathf.FloorToInt(newCareerValue);
			int oldCareerVal = Mathf.FloorToInt(newCareerValue - amount);

			// endIndex and startIndex count the career goals already reached by the new and old
			// totals; goals from startIndex to endIndex - 1 were crossed by this update.
			int endIndex = 0;
			int startIndex = 0;

			if (newCareerVal < milestone.careerGoals[0])
			{
				endIndex = 0;
			}
			else
			{
				// A zero target after the first stage marks the end of the defined goals and stops
				// the count; the count also stops at the array length.
				while (newCareerVal >= milestone.careerGoals[endIndex] && (endIndex == 0 || milestone.careerGoals[endIndex] > 0))
				{
					endIndex++;
					if (endIndex >= milestone.careerGoals.Length)
					{
						endIndex = milestone.careerGoals.Length;
						break;
					}
				}
			}

			if (oldCareerVal < milestone.careerGoals[0])
			{
				startIndex = 0;
			}
			else
			{
				while (oldCareerVal >= milestone.careerGoals[startIndex] && (startIndex == 0 || milestone.careerGoals[startIndex] > 0))
				{
					startIndex++;
					if (startIndex >= milestone.careerGoals.Length)
					{
						startIndex = milestone.careerGoals.Length;
						break;
					}
				}
			}

			// E.g. goals 10, 50, 100 then zeros, old 8, new 13: endIndex is 1 and startIndex is 0,
			// so only the stage-1 goal of 10 is awarded, with CareerRewards[0].
			for (int i = startIndex; i < endIndex; i++)
			{
				// The career reward is read from the store held by DataManager.Instance, matched
				// to the goal by the same index.
				RewardPlayer(new MilestoneAwarded(statType, milestone.careerGoals[i],
					DataManager.Instance.MilestonesStore.CareerRewards[i].reward, player.Team.TeamTier, true));
			}
		}

		public Milestone GetMilestone(PlayerStatType statType)
		{
			IPlayer player = CYVERAGameState.Instance.HumanPlayer;
			bool isAmericanLeague = player.Team.TeamFranchise.MainTeam.LeagueEnum == eLeague.American;
			bool isPitcher = player.RoleGroup == PlayerRoleGroup.Pitcher;

			// Batters is the default; pitchers are split by the league of their franchise's main
			// team.
			MilestoneCategory category = MilestoneCategory.Batters;
			if (isPitcher)
			{
				if (isAmericanLeague)
				{
					category = MilestoneCategory.ALPitchers;
				}
				else
				{
					category = MilestoneCategory.NLPitchers;
				}
			}

			// Returns null when the category has no milestone for the stat; throws if no loader
			// has filled m_milestones.
			return m_milestones[category].Find((m) =>
			{
				return m.statType == statType;
			});
		}

		private void RewardPlayer(MilestoneAwarded award)
		{
			// Queues the award for callers, then reports its type, a name built from value and
			// stat display name, and the localized tier as an analytics event.
			m_milestonesAwarded.Add(award);

			bool isSingle = award.StatValue == 1;

			Dictionary<string, string> FlurryParams = new Dictionary<string, string> {
                {FlurryEvents.Player_Reward_Type, award.IsCareer?"career": "season"},
				{FlurryEvents.Player_Reward_Name,  award.StatValue.ToString() + " " +  PlayerStat.GetDisplayName(award.StatType, isSingle)},
				{FlurryEvents.Player_Reward_Tier, Language.Get("Tier_"+award.Tier.ToString())}
            };

			FlurryEvents.LogEvent(FlurryEvents.Player_Reward, FlurryParams, false);
		}
	}
}
