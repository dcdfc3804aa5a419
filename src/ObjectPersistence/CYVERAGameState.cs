using System.Collections;
using System;
using UnityEngine;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using ObjectPersistence;
using MoreLinq;

// This is where all of the state of the game is stored.
// It's a singleton.
// You can save it to a file.

namespace ObjectPersistence
{
	public class CYVERAGameState : IGameState
	{
		// Constants.
		public static readonly string CurrentVersion = "1.23";
		public static readonly string BundleID       = "com.cyvera.FranchiseMVP";

		/// <summary>
		/// Compared after scaling by Constants.MaxForm, so -1 sets the limit at -MaxForm.
		/// </summary>
		public static readonly float BenchFormThreshold              = -1f;    // from -1f to 1f
		/// <summary>
		/// Compared after scaling by Constants.MaxEnergy, as a fraction of full energy.
		/// </summary>
		public static readonly float BenchEnergyThreshold            = 0.25f;  // from 0f to 1f
		public static readonly float BenchFormAndEnergyAverageThreshold = -1f; // from -1f to 1f
		
		// The singleton itself.
		private static CYVERAGameState _instance = null;
		
		// The items purchased, as a private list.
		// To access them, use the ItemsPurchased property.
		private List<Facility> _facilitiesPurchased = new List<Facility>();
		private List<Item> _itemsPurchased          = new List<Item>();
		private List<Equipment> _equipmentPurchased = new List<Equipment>();
		private List<Equipment> _equipmentOn        = new List<Equipment>();

		// Event Handlers.
		public event AtBatHandler OnBattingTurnEvent = null;
		public event FieldingTouchHandler OnFieldingTouchEvent = null;
		public event BatterFacedHandler OnBatterFacedEvent = null;
		public event BaseRunHandler OnBaseRunEvent = null;
		public event OutHandler OnOutEvent = null;
		public event EndOfPeriodHandler OnEndOfInningEvent = null;
		public event EndOfPeriodHandler EndOfTrainingSessionEvent = null;
		public event EndOfPeriodHandler OnEndOfGameEvent = null;
		public event EndOfPeriodHandler OnEndOfDayEvent = null;
		public event EndOfPeriodHandler OnEndOfWeekEvent = null;
		public event EndOfPeriodHandler OnEndOfMonthEvent = null;
		public event EndOfPeriodHandler OnEndOfSeasonEvent = null;
		public event EndOfPeriodHandler OnEndOfYearEvent = null;
		public event TrainHandler OnTrainedBattingEvent = null;
		public event TrainHandler OnTrainedFieldingEvent = null;
		public event TrainHandler OnTrainedPitchingEvent = null;
		public event TrainHandler OnTrainedRunningEvent = null;

		/// <summary>
		/// Effects are matched to items by SourceItemID. -1 marks an effect that did not come from
		/// an item.
		/// </summary>
		public List<IEffect> ActiveEffects =
			new List<IEffect>();
		public List<SkillGroupType> UnlockedSkillGroupTraining =
			new List<SkillGroupType>();
		public List<SkillType> UnlockedSkillTraining =
			new List<SkillType>();
		
		// Other private members.
		private NewsFeed newsFeed = new NewsFeed();
		
		// Public members.
		public int SubCYVERAMonthTally { get; set; }
		public int CYVERAMonthTally { get; set; }
		public bool HasReachedCYVERA { get; set; }
		public bool HasConfirmedPromotion { get; set; }
		public BallGameDate CurrentDate { get; set; }
		public IPlayer HumanPlayer { get; set; }
		public int GamesToSkip { get; set; }
		public int GamesLeftToSkip { get; set; }
		public string PushToken { get; set; }
		public bool HasRatedThisVersion { get; set; }
		public bool WasPlayerOfTheGame { get; set; }
		
		// Econ.

		private long bucks;
		/// <summary>
		/// CYVERA Bucks are a premium currency that is purchased using real money.
		/// CYVERA Bucks can be used to buy equipment.
		/// </summary>
		public long MLBucks
		{
			get
			{
				// The backing field never holds the plain amount. Always read and write through
				// this property, never through bucks.
				return Encryption.Unshuffle(this.bucks);
			}
			set
			{
				this.bucks = Encryption.Shuffle(value);
			}
		}
		
		private long coins;
		/// <summary>
		/// In-game currency is earned through gameplay.
		/// You can use it to buy items in the shop.
		/// </summary>
		public long InGameCurrency
		{
			get
			{
				// Same rule as MLBucks: coins holds only the shuffled value.
				return Encryption.Unshuffle(this.coins);
			}
			set
			{
				this.coins = Encryption.Shuffle(value);
			}
		}

		public bool HasSeenOnRampTutorial { get; set; }
		public bool HasSeenBattingTutorial { get; set; }
		public bool HasSeenCatchingTutorial { get; set; }
		public bool HasSeenPitchingTutorial { get; set; }
		public bool HasSeenThrowingTutorial { get; set; }
		public bool WasPlayerBenched { get; set; }
		public bool IsReadyToStartNewSeason { get; set; }
		public bool HasSeenPromotionPopup { get; set; }
		public bool HasSeenRelegationPopup { get; set; }
		public PlayerTraining Training { get; set; }
		public float PromotionScore { get; set; }
		public int MatchEffortIndex { get; set; }
		public int MatchSpeedIndex { get; set; }
		public bool HasMLBuckDoubler { get; set; }
		public bool HasCoinDoubler { get; set; }
		public bool TrackNextPurchase { get; set; }

		public NewsFeed NewsFeed
		{
			get
			{
				return this.newsFeed;
			}
		}

		// The item slot positions.
		public int[] SlotItemIds = new int[] { -1, -1, -1};


		// Private constructor, because this is a singleton.
		CYVERAGameState()
		{
			this.HasMLBuckDoubler = false;
			this.HasCoinDoubler = false;
			this.SubCYVERAMonthTally = 0;
			this.CYVERAMonthTally = 0;
			
			this.HasReachedCYVERA = false;
			this.HasConfirmedPromotion = false;
			this.IsReadyToStartNewSeason = false;
			this.WasPlayerOfTheGame = false;
			// The date starts at day 1, month 1, year 1, the same values Clear resets it to.
			this.CurrentDate = new BallGameDate(
				day: 1,
				month: 1,
				year: 1);
			
			this.HumanPlayer = null;
			this.GamesToSkip = 0;
			this.GamesLeftToSkip = 0;
			this.MLBucks = 0;
			this.InGameCurrency = 0;
			
			// Any other fields get set by LoadFromDocument.
		}
		
		public void UnsetSlot(int slotNumber)
		{
			// -1 marks an empty slot throughout. It is also the default and what Clear-time
			// removals write.
			this.SlotItemIds[slotNumber] = -1;
		}
		
		public void RemoveSlottedItem(Item itemOwned)
		{
			if (itemOwned.Id == this.SlotItemIds[0])
			{
				this.SlotItemIds[0] = -1;
			}
			if (itemOwned.Id == this.SlotItemIds[1])
			{
				this.SlotItemIds[1] = -1;
			}
			if (itemOwned.Id == this.SlotItemIds[2])
			{
				this.SlotItemIds[2] = -1;
			}
			
		}

		public void SetItemToSlot(Item itemOwned, int slotNumber)
		{
			// An id occupies at most one slot, so moving an item clears its old slot. slotNumber
			// must be 0 to 2, or the array index throws.
			if (this.IsItemSlotted(itemOwned)) // Item already slotted somewhere
			{
				this.RemoveSlottedItem(itemOwned);
			}
			
			this.SlotItemIds[slotNumber] = itemOwned.Id;
		}

		public bool IsItemSlotted(Item itemOwned)
		{
			return ( (this.SlotItemIds[0] == itemOwned.Id) ||
					 (this.SlotItemIds[1] == itemOwned.Id) ||
					 (this.SlotItemIds[2] == itemOwned.Id) );
		}

		public Item GetItemInSlot(int slotNumber)
		{
			// A used copy with the slot's id is preferred, then any copy. Null is returned for an
			// empty slot or an id no longer owned.
			Item[] itemsArray = this._itemsPurchased.Where(
				item =>
				{
					bool trueValue = true;
					return (item.Id == this.SlotItemIds[slotNumber]) && (item.Used == trueValue);
				}).ToArray();
			
			if (itemsArray.Length < 1)
			{
				itemsArray = this._itemsPurchased.Where(
						item =>
						{
							return (item.Id == this.SlotItemIds[slotNumber]);
						}).ToArray();
				
				if (itemsArray.Length > 0)
				{
					return itemsArray[0];
				}
				else
				{
					return null;
				}
			}
			else
			{   
				return itemsArray[0];
			}
		}
		
		public Item GetItemById(int itemId)
		{
			// Grab an array of our purchased items that match the parameter id
			Item[] itemsArray = this._itemsPurchased.Where(
				item =>
				{
					return (item.Id == itemId);
				}).ToArray();
			
			// If 0 is found in our purchased items then we search in item store
			if (itemsArray.Length == 0)
			{
				// Falls back to the store's item, so a non-null result does not mean the item is
				// owned.
				return DataManager.Instance.ItemStore.GetItemById(itemId);
			}
			else
			{
				// Find the used item. If it wasn't found, then return any item.
				Item foundusedItem = Array.Find(itemsArray, item =>
				{
					bool trueValue = true;
					return item.Used == trueValue;
				});
                
				if (foundusedItem != null)
				{
					return foundusedItem;
				}
                
				return itemsArray[0];
			}
		}

		public int GetNumItemsOwned(int itemId)
		{
			// Grab an array of our purchased items that match the parameter id
			Item[] itemsArray = this._itemsPurchased.Where(
				item =>
				{
					return (item.Id == itemId);
				}).ToArray();
			
			// Each purchase is a separate clone, so this counts copies. Zero means none are owned.
			return itemsArray.Length == 0 ? 0 : itemsArray.Length;
		}

		public void AdvanceGameDate()
		{
			BallGameDate dateBeforeAdvancing = new BallGameDate(this.CurrentDate);

			// Advance changes CurrentDate in place, so the copy taken above is the only record of
			// the old month and year.
			this.CurrentDate.Advance();
			
			// Year ends are raised before Month, and Month before Day. A year change always
			// implies a month change, so the year check sits inside the month check. Week and
			// Season are never raised from here.
			if (this.CurrentDate.Month != dateBeforeAdvancing.Month)
			{
				if (this.CurrentDate.Year != dateBeforeAdvancing.Year)
				{
					this.OnTimePeriodFinished(TimePeriod.Year);
				}
				this.OnTimePeriodFinished(TimePeriod.Month);
			}
			this.OnTimePeriodFinished(TimePeriod.Day);
		}
		
		/// <summary>
		/// The winner of this year's all-star game.
		/// Guaranteed to be either NL or AL.
		/// At the end of the season this will be set.
		/// </summary>
		public ITeam AllStarWinner { get; set; }
		
		/// <summary>
		/// The facilities that have been purchased.
		/// </summary>
		public List<Facility> FacilitiesOwned
		{
			get
			{
				// Returns the live list. FacilitiesPurchased below returns a copy instead.
				return this._facilitiesPurchased;
			}
		}
		
		/// <summary>
		/// The equipment that has been purchased.
		/// </summary>
		public List<Equipment> EquipmentOwned
		{
			get
			{
				return this._equipmentPurchased;
			}
		}
		
		/// <summary>
		/// The equipment that is on.
		/// </summary>
		public List<Equipment> EquipmentWorn
		{
			get
			{
				return this._equipmentOn;
			}
		}
		
		public void Clear()
		{
			this._itemsPurchased.Clear();
			
			// TakeOffEquipment removes from _equipmentOn, so iterating a copy avoids changing the
			// list inside its own foreach, which would throw.
			List<Equipment> copyListOfEquipmentOn = new List<Equipment>(this._equipmentOn);
			foreach(Equipment equip in copyListOfEquipmentOn)
			{
				this.TakeOffEquipment(equip);
			}
			this._equipmentOn.Clear();
			this._equipmentPurchased.Clear();
			
			this._facilitiesPurchased.Clear();
			this.UnlockedSkillGroupTraining.Clear();
			this.UnlockedSkillTraining.Clear();

			// This loop ends only if each Remove takes that effect out of ActiveEffects. The Clear
			// below then runs on an already empty list.
			while (this.ActiveEffects.Count > 0)
			{
				this.ActiveEffects[0].Remove();
			}
			this.ActiveEffects.Clear();

			// Handlers are dropped so a later LoadFromDocument can attach fresh ones without
			// doubling up on old subscribers.
			this.OnBattingTurnEvent = null;
			this.OnFieldingTouchEvent = null;
			this.OnBatterFacedEvent = null;
			this.OnBaseRunEvent = null;
			this.OnOutEvent = null;
			this.OnEndOfInningEvent = null;
			this.EndOfTrainingSessionEvent = null;
			this.OnEndOfGameEvent = null;
			this.OnEndOfDayEvent = null;
			this.OnEndOfWeekEvent = null;
			this.OnEndOfMonthEvent = null;
			this.OnEndOfSeasonEvent = null;
			this.OnEndOfYearEvent = null;
			this.OnTrainedBattingEvent = null;
			this.OnTrainedFieldingEvent = null;
			this.OnTrainedPitchingEvent = null;
			this.OnTrainedRunningEvent = null;

			this.SubCYVERAMonthTally = 0;
			this.CYVERAMonthTally = 0;

			this.HasReachedCYVERA = false;
			this.HasConfirmedPromotion = false;
			this.IsReadyToStartNewSeason = false;
			this.WasPlayerOfTheGame = false;

			// Assigning through the property stores the shuffled form of 0. Writing the backing
			// field directly would break the round trip through Unshuffle.
			this.MLBucks = 0;
			this.InGameCurrency = 0;

			this.CurrentDate.Day = 1;
			this.CurrentDate.Month = 1;
			this.CurrentDate.Year = 1;
			
			this.MatchEffortIndex = 1;
			this.MatchSpeedIndex = 0;
			
			this.PushToken = String.Empty;
			
			this.GamesToSkip = 0;
			this.GamesLeftToSkip = 0;
		}

		public void OnBattingTurn(AtBat outcome)
		{
			// Events with no subscribers are null, so each one is checked before it is invoked.
			if (this.OnBattingTurnEvent != null)
			{
				this.OnBattingTurnEvent(outcome);
			}
		}

		public void OnFieldingTouch()
		{
			if (this.OnFieldingTouchEvent != null)
			{
				this.OnFieldingTouchEvent();
			}
		}

		public void OnBatterFaced()
		{
			if (this.OnBatterFacedEvent != null)
			{
				this.OnBatterFacedEvent();
			}
		}

		public void OnBaseRun(int basesRun)
		{
			if (this.OnBaseRunEvent != null)
			{
				this.OnBaseRunEvent(basesRun);
			}
		}
		
		public void OnOut()
		{
			if (this.OnOutEvent != null)
			{
				this.OnOutEvent();
			}
		}
		
		public void OnTimePeriodFinished(TimePeriod period)
		{
			switch (period)
			{
			case TimePeriod.Inning:
				if (this.OnEndOfInningEvent != null)
				{
					this.OnEndOfInningEvent();
				}
				break;
			case TimePeriod.Game:
				if (this.OnEndOfGameEvent != null)
				{
					this.OnEndOfGameEvent();
				}
				break;
			case TimePeriod.TrainingSession:
				if (this.EndOfTrainingSessionEvent != null)
				{
					this.EndOfTrainingSessionEvent();
				}
				break;
			case TimePeriod.Day:
				if (this.OnEndOfDayEvent != null)
				{
					this.OnEndOfDayEvent();
				}
				break;
			case TimePeriod.Week:
				if (this.OnEndOfWeekEvent != null)
				{
					this.OnEndOfWeekEvent();
				}
				break;
			case TimePeriod.Month:
				if (this.OnEndOfMonthEvent != null)
				{
					this.OnEndOfMonthEvent();
				}
				break;
			case TimePeriod.Season:
				if (this.OnEndOfSeasonEvent != null)
				{
					this.OnEndOfSeasonEvent();
				}
				break;
			case TimePeriod.Year:
				if (this.OnEndOfYearEvent != null)
				{
					this.OnEndOfYearEvent();
				}
				break;
			default:
				// Unhandled time period!
				break;
			}
		}
		
		public void OnTrain(SkillGroupType trainedGroup)
		{
			switch (trainedGroup)
			{
			case SkillGroupType.Batting:
				if (this.OnTrainedBattingEvent != null)
				{
					this.OnTrainedBattingEvent();
				}
				break;
			case SkillGroupType.Fielding:
				if (this.OnTrainedFieldingEvent != null)
				{
					this.OnTrainedFieldingEvent();
				}
				break;
			case SkillGroupType.Pitching:
				if (this.OnTrainedPitchingEvent != null)
				{
					this.OnTrainedPitchingEvent();
				}
				break;
			case SkillGroupType.Running:
				if (this.OnTrainedRunningEvent != null)
				{
					this.OnTrainedRunningEvent();
				}
				break;
			default:
				// Unhandled SkillGroup!
				break;
			}
		}

		// Save to file, uses a thread to do so.
		public void SaveAsThread(string pathToFile)
		{
			SavingThread worker = new SavingThread(pathToFile, this);
			worker.Save();
		}
		
		// Just save it to a file.
		public void SaveToFile(string pathToFile)
		{
			// Runs the coroutine to completion on the calling thread. Its yields only give a
			// caller of SaveAsCoroutine places to spread the work across frames.
			IEnumerator e = SaveAsCoroutine(pathToFile);
			
			while (e.MoveNext());
		}
		
		// Same as saving to file, but yields so that it can be used in a coroutine.
		public IEnumerator SaveAsCoroutine(string pathToFile)
		{
			// Needs HumanPlayer and Training to be set, which LoadFromDocument does. On a state
			// that was only constructed or cleared, both dereferences throw.
			XDocument doc = getTemplateDocument();
			
			XElement cyvera = doc.Element("CYVERA");
			XElement game = cyvera.Element("Game");
			game.Add(new XElement("Player", this.HumanPlayer.Id));
			game.Add(new XElement("Form", this.HumanPlayer.Form));
			game.Add(new XElement("Energy", this.HumanPlayer.EnergyUncapped));
			// These flags are written as "yes"/"no", while the tutorial flags further down use
			// bool.ToString. The loader reads each flag in the matching way.
			string hasReachedCYVERAStr = (this.HasReachedCYVERA == true) ? "yes" : "no";
			game.Add(new XElement("HasReachedCYVERA", hasReachedCYVERAStr));
			string isReadyToStartNewSeasonStr =
				(this.IsReadyToStartNewSeason == true) ? "yes" : "no";
			game.Add(new XElement("IsReadyToStartNewSeason", isReadyToStartNewSeasonStr));
			string hasConfirmedPromotionStr =
				(this.HasConfirmedPromotion == true) ? "yes" : "no";
			game.Add(new XElement("HasConfirmedPromotion", hasConfirmedPromotionStr));
			game.Add(new XElement("Currency", this.InGameCurrency));
			game.Add(new XElement("MLBucks", this.MLBucks));
			game.Add(new XElement("PromotionScore", this.PromotionScore));
			game.Add(new XElement("MatchEffortIndex", this.MatchEffortIndex));
			game.Add(new XElement("MatchSpeedIndex", this.MatchSpeedIndex));
			game.Add(new XElement("PushToken", this.PushToken));
			
			yield return null;
			
			game.Add(new XElement("Date",
				new XAttribute("day", this.CurrentDate.Day), new XAttribute("month", this.CurrentDate.Month), new XAttribute("year", this.CurrentDate.Year)));

			if (this.AllStarWinner != null)
			{
				game.Add(new XElement("AllStarWinner", this.AllStarWinner.Id));
			}
			game.Add(new XElement("SubCYVERAMonthTally", this.SubCYVERAMonthTally));
			game.Add(new XElement("CYVERAMonthTally", this.CYVERAMonthTally));
			game.Add(new XElement("Training"));
			XElement trainingElement = game.Element("Training");
			XElement trainingDate = new XElement("Date");
			trainingDate.Add(new XAttribute("day", this.Training.LastTrainingDate.Day));
			trainingDate.Add(new XAttribute("month", this.Training.LastTrainingDate.Month));
			trainingDate.Add(new XAttribute("year", this.Training.LastTrainingDate.Year));
			
			trainingElement.Add(new XElement("Consecutive", this.Training.ConsecutiveTrainingDays));
			trainingElement.Add(new XElement("Recent", this.Training.MostRecentTraining.ToString()));
			trainingElement.Add(trainingDate);
			trainingElement.Add(new XElement("SkillGroup", this.Training.MostRecentSkillGroupTrained.ToString()));
			game.Add(new XElement("GamesToSkip", this.GamesToSkip));
			game.Add(new XElement("GamesLeftToSkip", this.GamesLeftToSkip));

			XElement effects = new XElement("ActiveEffects");

			// Add all active effects to the effects element.
			foreach (IEffect effect in this.ActiveEffects)
			{
				effects.Add(effect.ToXElement("Effect"));
			}
			
			// Add the slotted items array.
			XElement slots = new XElement("ItemSlots");
			// A freshly constructed element is never null, so the three slot children are always
			// written.
			if (slots != null)
			{
				slots.Add(new XElement("One", this.SlotItemIds[0]));
				slots.Add(new XElement("Two", this.SlotItemIds[1]));
				slots.Add(new XElement("Three", this.SlotItemIds[2]));
			}
			game.Add(slots);
			
			game.Add(effects);
			
			XElement itemsElement = new XElement("Items");

			// Create and add each item to the items element.
			XElement itemToSave = null;
			// ItemsPurchased is an array copy, so each copy of an item gets its own Item element
			// carrying its used flag.
			foreach (Item currentItem in this.ItemsPurchased)
			{
				itemToSave = new XElement("Item", currentItem.Id);
				if (currentItem.Used)
				{
					itemToSave.Add(new XAttribute("used", "YES"));
				}
				else
				{
					itemToSave.Add(new XAttribute("used", "NO"));
				}
				itemsElement.Add(itemToSave);
			}
			game.Add(itemsElement);
			
			// Save the purchased equipment
			XElement equipmentElement = new XElement("Equipment");
			XElement equipItemElement = null;
			// Worn status is stored on the purchased entry rather than as a separate list. The
			// loader rebuilds _equipmentOn from it.
			foreach(Equipment equip in this._equipmentPurchased)
			{
				equipItemElement = equip.ToXElement("EquipmentItem");
				if (this._equipmentOn.Contains(equip) == true)
				{
					equipItemElement.Add(new XAttribute("on", "yes"));
				}
				else
				{
					equipItemElement.Add(new XAttribute("on", "no"));
				}

				equipmentElement.Add(equipItemElement);
			}
			game.Add(equipmentElement);

			// Save the facilities that were purchased.
			XElement facilities = new XElement("Facilities");
			foreach (Facility fac in this._facilitiesPurchased)
			{
				facilities.Add(new XElement("Facility", fac.Id));
			}
			game.Add(facilities);
			
			XElement unlockedSkillGroups = new XElement("UnlockedSkillGroupTraining");
			foreach (SkillGroupType sGroup in this.UnlockedSkillGroupTraining)
			{
				unlockedSkillGroups.Add(new XElement("SkillGroup", sGroup.ToString()));
			}
			game.Add(unlockedSkillGroups);
			
			XElement unlockedSkills = new XElement("UnlockedSkillTraining");
			foreach (SkillType skill in this.UnlockedSkillTraining)
			{
				unlockedSkills.Add(new XElement("Skill", skill.ToString()));
			}
			game.Add(unlockedSkills);
			
			game.Add(this.newsFeed.ToXElement());
			
			string hasPurchasedCoinDoublerStr = (this.HasCoinDoubler == true) ? "yes" : "no";
			game.Add(new XElement("CoinDoubler", hasPurchasedCoinDoublerStr));
			
			string hasPurchasedMLBuckDoublerStr = (this.HasMLBuckDoubler == true) ? "yes" : "no";
			game.Add(new XElement("MLBuckDoubler", hasPurchasedMLBuckDoublerStr));
			
			game.Add(new XElement("HasSeenOnRampTutorial", this.HasSeenOnRampTutorial.ToString()));
			game.Add(new XElement("HasSeenBattingTutorial", this.HasSeenBattingTutorial.ToString()));
			game.Add(new XElement("HasSeenCatchingTutorial", this.HasSeenCatchingTutorial.ToString()));
			game.Add(new XElement("HasSeenPitchingTutorial", this.HasSeenPitchingTutorial.ToString()));
			game.Add(new XElement("HasSeenThrowingTutorial", this.HasSeenThrowingTutorial.ToString()));
			game.Add(new XElement("HasSeenPromotionPopup", this.HasSeenPromotionPopup.ToString()));
			game.Add(new XElement("HasSeenRelegationPopup", this.HasSeenRelegationPopup.ToString()));
			game.Add(new XElement("HasRatedThisVersion", this.HasRatedThisVersion.ToString()));
			game.Add(new XElement("WasPlayerOfTheGame", this.WasPlayerOfTheGame.ToString()));
			// Loading compares this against CurrentVersion to decide whether to ask for a rating
			// again.
			game.Add(new XElement("GameVersion", CurrentVersion));
			
			string path = pathToFile;

			yield return null;
			
			// Encrypt, then save to file
			Encryption.EncryptAndSaveXDocument(doc, path);
			
			yield return null;
		}
		
		// Make a new document in case the beginning of the xml got refactored.
		private static XDocument getTemplateDocument()
		{
			return new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
			                     new XComment("Game state"),
			                     new XElement("CYVERA", new XElement("Game")));
		}

		/// <summary>
		/// The facilities that have been purchased.
		/// </summary>
		public Facility[] FacilitiesPurchased
		{
			get
			{
				// An array copy, so changing it does not affect ownership.
				return this._facilitiesPurchased.ToArray();
			}
		}
		
		
		/// <summary>
		/// The items that have been purchased.
		/// </summary>
		public Item[] ItemsPurchased
		{
			get
			{
				return this._itemsPurchased.ToArray();
			}
		}
		
		/// <summary>
		/// Gets all Items that have the effect of EffectType effectType.
		/// </summary>
		/// <returns>Items that have the EffectType effectType.</returns>
		/// <param name="effectType">
		/// The effect by which to filter items that have been purchased.
		/// </param>
		public Item[] GetItemsPurchasedByEffectType(EffectType effectType)
		{
			
			// An item appears once for each matching effect, so it can be listed more than once.
			return this._itemsPurchased.SelectMany(item => item.Effects,
		      (item, effect) => new{item, effect}
		    ).Where(a => a.effect.EffectType == effectType).Select(a => a.item).ToArray();
		}

		/// <summary>
		/// Adds the item to the list of items that have been purchased.
		/// </summary>
		/// <param name="item">Item to add to list of items that have been purchased.</param>
		public void AddItem(Item item)
		{
			// A clone is stored, so the caller's object is not the instance held in the list.
			// UseItem and RemoveItem match with List.Contains.
			this._itemsPurchased.Add(item.Clone());
		}

		/// <summary>
		/// Uses the item.
		/// </summary>
		/// <param name="item">Item that is to be used.</param>
		public void UseItem(Item item)
		{
			if (this._itemsPurchased.Contains(item) == true)
			{
				// Use is called first, then Used is marked. An item with no Durability is dropped
				// after that single use.
				Item itemWeWillReallyUse = item;
                itemWeWillReallyUse.Use();
                itemWeWillReallyUse.Used = true;
				
				if (itemWeWillReallyUse.Durability == null)
				{
					this._itemsPurchased.Remove(item);
				}
			}
		}
		
		/// <summary>
		/// Removes the item from the list of items that have been purchased.
		/// </summary>
		/// <param name="item">Item to remove.</param>
		public void RemoveItem(Item item)
		{
			if (this._itemsPurchased.Contains(item))
			{
				// Only effects already listed in ActiveEffects are taken out, and absent ones are
				// skipped.
				foreach (IEffect effect in item.Effects)
				{
					if (this.ActiveEffects.Contains(effect))
					{
						effect.Remove();
					}
				}
				// The item's slot is cleared only when no other copy with the same id remains. The
				// query's projection does not matter, because only the count is checked.
				this._itemsPurchased.Remove(item);
				
				var matchedItems = from currentItem in this._itemsPurchased
				                where currentItem.Id == item.Id
				                   select item.Id;
				
				if (matchedItems.ToArray().Length < 1)
				{
					this.RemoveSlottedItem(item);
				}
			}
		}
		
		/// <summary>
		/// Adds the equipment to the list of equipment that has been purchased.
		/// </summary>
		/// <returns>A clone of the newly added equipment.</returns>
		public Equipment PurchaseEquipment(Equipment equip)
		{
			// Any existing purchased entry is replaced by the clone. If the old entry was worn,
			// the clone takes its place in _equipmentOn, so the worn count stays the same.
			Equipment cloneOfEquip = equip.Clone();
			
			if (this._equipmentPurchased.Contains(equip))
			{
				if (this._equipmentOn.Contains(equip))
				{
					this._equipmentOn.Remove(equip);
					equip.Disable();
					this._equipmentOn.Add(cloneOfEquip);
					cloneOfEquip.Enable();
				}
				
				this._equipmentPurchased.Remove(equip);
			}
			
			this._equipmentPurchased.Add(cloneOfEquip);
			
			return cloneOfEquip;
		}
		
		/// <summary>
		/// Checks to see if the passed in equipment can be addded to the list of equipment "on".
		/// </summary>
		/// <returns><c>true</c>, if equipment is put on, <c>false</c> otherwise.</returns>
		public bool CanEquipmentBePutOn(Equipment equip)
		{
			int count;
			if (equip.EquipmentType == EquipmentType.Accessory)
			{
				count = this._equipmentOn.Where(
					equipment => ((equipment.EquipmentType == EquipmentType.Bat) ||
				              (equipment.EquipmentType == EquipmentType.Accessory))
				).Count();
				// Accessories share a limit of two with bats. For example, with one bat and one
				// accessory worn, the count is 2, so another accessory is refused. A bat's own
				// check counts only bats.
				return count < 2;
			}
			else
			{
				count = this._equipmentOn.Where(
					equipment => (equipment.EquipmentType == equip.EquipmentType)
				).Count();
				// Every other type, bats included, allows one worn piece at a time.
				return count < 1;
			}
		}
		
		/// <summary>
		/// Puts on the equipment, if the limit for similar equipment has not already been met.
		/// The equipment must have been purchased first.
		/// </summary>
		public void PutOnEquipment(Equipment equipment)
		{
			// Does nothing for equipment that isn't purchased or is already worn. Enable runs only
			// when the piece is actually added.
			if (this._equipmentPurchased.Contains(equipment) &&
				!this._equipmentOn.Contains(equipment))
			{
				if (!this.CanEquipmentBePutOn(equipment))
				{
					return; // do not replace it.
				}
				
				this._equipmentOn.Add(equipment);
				equipment.Enable();
			}
		}
		
		/// <summary>
		/// Takes the equipment off. Needs to have put on the equipment first.
		/// </summary>
		public void TakeOffEquipment(Equipment equipment)
		{
			// Disable runs only for equipment that is both purchased and currently worn, so
			// repeated calls are harmless.
			if (this._equipmentPurchased.Contains(equipment) &&
			    this._equipmentOn.Contains(equipment))
			{
				this._equipmentOn.Remove(equipment);
				equipment.Disable();
			}
		}
		
		public void TakeOffEquipmentByType(EquipmentType equipmentType)
		{
			Equipment typeOfEquipment = this._equipmentOn.Find(e => e.EquipmentType == equipmentType);
			
			if (typeOfEquipment != null)
			{
				this.TakeOffEquipment(typeOfEquipment);
			}
		}
		
		// The game can be stored in XML, so this will allow you to create an object from a string.
		public void LoadFromString(string text,
								   PlayerStore store,
								   TeamStore teamStore,
								   ItemStore itemStore,
								   FacilityStore facilityStore)
		{
			// XDocument.Parse needs plain XML, so text from an encrypted save has to be decrypted
			// before it reaches here.
			XDocument doc = XDocument.Parse(text);
			LoadFromDocument(doc, store, teamStore, itemStore, facilityStore);
		}
		
		// You can refer to serialized state files that Unity already has loaded.
		public void LoadFromTextAsset(TextAsset asset,
		         					  PlayerStore store,
		         					  TeamStore teamStore,
		         					  ItemStore itemStore,
		         					  FacilityStore facilityStore)
		{
			XDocument doc = XDocument.Parse(asset.text);
			LoadFromDocument(doc, store, teamStore, itemStore, facilityStore);
		}
		
		// Get the value of an element as an int.
		private static int elementAsInt(XElement element)
		{
			return Convert.ToInt32(element.Value);
		}
		
		// Get the value of an element as a long.
		private static long elementAsLong(XElement element)
		{
			return Convert.ToInt64(element.Value);
		}
		
		// Get the value of an element as a float.
		private static float elementAsFloat(XElement element)
		{
			return Convert.ToSingle(element.Value, CultureInfo.InvariantCulture);
		}
		
		// Get the value of an element's attribute as an int.
		private static int attributeAsInt(XElement element, string attribute)
		{
			return Convert.ToInt32(element.Attribute(attribute).Value);
		}
		
		// Get the value of an element's attribute as a long.
		private static long attributeAsLong(XElement element, string attribute)
		{
			return Convert.ToInt64(element.Attribute(attribute).Value);
		}
		
		// Called by both load from string and textasset.
		public void LoadFromDocument(XDocument doc,
		                             PlayerStore store,
		                             TeamStore teamStore,
		                             ItemStore itemStore,
		                             FacilityStore facilityStore)
		{
			XElement cyvera = doc.Element("CYVERA");
			XElement game = cyvera.Element("Game");
			// Handlers for the previous player are detached before the player is replaced. This
			// keeps a second load from subscribing them twice. On the first load HumanPlayer is
			// still null and there is nothing to detach.
			if (this.HumanPlayer != null)
			{
				this.OnEndOfDayEvent -= this.DoEndOfDayForHumanPlayer;
				this.OnEndOfMonthEvent -= this.DoEndOfMonthForHumanPlayer;
				DataManager.Instance.MilestonesStore.DettachEvents();
			}
			// Elements read with no null check are required: Player, HasReachedCYVERA,
			// HasConfirmedPromotion, Currency, MLBucks, Date, both tallies, Training,
			// ActiveEffects, Items, Equipment, Facilities and both Unlocked lists. If any is
			// absent, the load throws partway through.
			this.HumanPlayer = store.GetPlayerById(elementAsInt(game.Element("Player")));
			this.OnEndOfDayEvent += this.DoEndOfDayForHumanPlayer;
			this.OnEndOfMonthEvent += this.DoEndOfMonthForHumanPlayer;
			DataManager.Instance.MilestonesStore.AttachEvents();
			// Form and Energy are assigned after this call. Each is left at the player's current
			// value when its element is absent.
			this.HumanPlayer.UpdateSmoothedRecords(1.0f);
			if (game.Element("Form") != null)
			{
				this.HumanPlayer.Form = elementAsInt(game.Element("Form"));
			}
            
			if (game.Element("Energy") != null)
			{
				this.HumanPlayer.Energy = elementAsInt(game.Element("Energy"));
			}
			
			if (game.Element("HasReachedCYVERA").Value.ToLower() == "yes")
			{
				this.HasReachedCYVERA = true;
			}
			else
			{
				this.HasReachedCYVERA = false;
			}
			
			if (game.Element("HasConfirmedPromotion").Value.ToLower() == "yes")
			{
				this.HasConfirmedPromotion = true;
			}
			else
			{
				this.HasConfirmedPromotion = false;
			}
			
			
			XElement isReadyToStartNewSeasonElement = game.Element("IsReadyToStartNewSeason");
			
			if (isReadyToStartNewSeasonElement != null)
			{
				if (isReadyToStartNewSeasonElement.Value.ToLower() == "yes")
				{
					this.IsReadyToStartNewSeason = true;
				}
				else
				{
					this.IsReadyToStartNewSeason = false;
				}
			}
			else
			{
				this.IsReadyToStartNewSeason = false;
			}
			
			this.InGameCurrency = elementAsLong(game.Element("Currency"));
			this.MLBucks = elementAsLong(game.Element("MLBucks"));
			
			XElement promotionScoreElement = game.Element("PromotionScore");
			if (promotionScoreElement == null)
			{
				this.PromotionScore = 0f;
			}
			else
			{
				this.PromotionScore = float.Parse(promotionScoreElement.Value, CultureInfo.InvariantCulture);
			}
			
			XElement effortIndexElement = game.Element("MatchEffortIndex");
			if (effortIndexElement == null)
			{
				this.MatchEffortIndex = 1;
			}
			else
			{
				this.MatchEffortIndex = int.Parse(effortIndexElement.Value);
			}
			effortIndexElement = game.Element("MatchSpeedIndex");
			if (effortIndexElement == null)
			{
				this.MatchSpeedIndex = 0;
			}
			else
			{
				this.MatchSpeedIndex = int.Parse(effortIndexElement.Value);
			}
            
			effortIndexElement = game.Element("PushToken");
			if (effortIndexElement == null)
			{
				this.PushToken = String.Empty;
			}
			else
			{
				this.PushToken = effortIndexElement.Value;
			}
			
			XElement currentDateElement = game.Element("Date");
			this.CurrentDate.Day = attributeAsInt(currentDateElement, "day");
			this.CurrentDate.Month = attributeAsInt(currentDateElement, "month");
			this.CurrentDate.Year = attributeAsInt(currentDateElement, "year");
			
			this.SubCYVERAMonthTally = elementAsInt(game.Element("SubCYVERAMonthTally"));
			this.CYVERAMonthTally = elementAsInt(game.Element("CYVERAMonthTally"));
			
			// An absent GamesToSkip or GamesLeftToSkip leaves the current value in place rather
			// than resetting it to 0.
			XElement gamesToSkipElement = game.Element("GamesToSkip");
			if (gamesToSkipElement != null)
			{
				this.GamesToSkip = int.Parse(gamesToSkipElement.Value);
			}
			
			gamesToSkipElement = game.Element("GamesLeftToSkip");
			if (gamesToSkipElement != null)
			{
				this.GamesLeftToSkip = int.Parse(gamesToSkipElement.Value);
			}
			
			this.Training = new PlayerTraining();
			this.Training.ConsecutiveTrainingDays = elementAsInt(game.Element("Training")
			                                                                  .Element("Consecutive"));
			// Enum.Parse here is case-sensitive, unlike the unlocked-skill parsing below, which
			// passes ignoreCase true.
			this.Training.MostRecentTraining = (TrainingType)Enum.Parse(
				typeof(TrainingType),
				game.Element("Training")
			           .Element("Recent").Value);
			XElement grabSkillGroupElement = game.Element("Training")
			               					.Element("SkillGroup");
			if (grabSkillGroupElement != null)
			{
				this.Training.MostRecentSkillGroupTrained = (SkillGroupType)Enum.Parse(
					typeof(SkillGroupType),
					grabSkillGroupElement.Value);
			}
			else
			{
				this.Training.MostRecentSkillGroupTrained = SkillGroupType.None;
			}
					
			this.Training.LastTrainingDate =
				new BallGameDate(
					attributeAsInt(game.Element("Training")
					               .Element("Date"),
					               "day"),
					attributeAsInt(game.Element("Training")
					               .Element("Date"),
					               "month"),
					attributeAsInt(game.Element("Training")
					               .Element("Date"),
					               "year"));
		    
		    
			int allStarWinnerId = -1;
			// With no AllStarWinner element, any winner already held in memory is kept.
			if (game.Element("AllStarWinner") != null)
			{
				allStarWinnerId = Convert.ToInt32(game.Element("AllStarWinner").Value);
				this.AllStarWinner = teamStore.GetTeamById(allStarWinnerId);
			}
          
			// Load all effects...
			XElement[] effectElements =
				game.Element("ActiveEffects").Elements("Effect")
					.ToArray();
			
			IEffect effect;
			
			// Slots are read before effects and items, but nothing here checks that a slotted id
			// is owned. Absent ItemSlots leaves the current slot ids as they are.
			XElement slots = game.Element("ItemSlots");
			
			if (slots != null)
			{
				this.SlotItemIds[0] = elementAsInt(slots.Element("One"));
				this.SlotItemIds[1] = elementAsInt(slots.Element("Two"));
				this.SlotItemIds[2] = elementAsInt(slots.Element("Three"));
			}
			
			// And activate them.
			foreach (XElement effectElement in effectElements)
			{
				effect = EffectFactory.Instance.LoadSavedEffect(effectElement);
				
				effect.Apply(effect.SourceItemID);
			}
			
			// Now to get the purchased items...
			XElement[] itemElements = game.Element("Items").Elements("Item").ToArray();
			
			
			int itemId;
			
			// The item lists, equipment, facilities and unlocked-skill lists are appended to, not
			// reset, by this method; Clear empties them.
			foreach (XElement itemElement in itemElements)
			{
				itemId = Convert.ToInt32(itemElement.Value);
				// Each saved entry becomes its own clone, so duplicate ids load as separate owned
				// copies.
				this._itemsPurchased.Add(itemStore.GetItemById(itemId).Clone());
				Item currentItem = this._itemsPurchased.Last(); // This is the last item added.
				
				// Saved as "YES"/"NO", and compared in upper case so either case loads.
				if (itemElement.Attribute("used").Value.ToUpper() == "YES")
				{
					currentItem.Used = true;
					currentItem.Hook();
					IEffect[] effectArray = this.ActiveEffects.Where(
							effectToSearch =>
							{
								return effectToSearch.SourceItemID == currentItem.Id;
							}
						).ToArray();
					currentItem.AddActiveEffects(effectArray);
				}
			}
			
			// Load added CYVERA equipment
			XElement[] equipmentArray = game.Element("Equipment").Elements("EquipmentItem").ToArray();
			Equipment equipmentItem;
			foreach(XElement equip in equipmentArray)
			{
				equipmentItem = new Equipment(equip);
				
				// The equipment is added to purchased first, because PutOnEquipment ignores
				// equipment that hasn't been purchased. Putting it on also enforces the per-type
				// limits, so extra worn entries in a file load as owned but not worn.
				this._equipmentPurchased.Add(equipmentItem);
				
				if (equip.Attribute("on").Value.ToUpper() == "YES")
				{
					this.PutOnEquipment(equipmentItem);
				}
			}

            // The player gets the same list object, so later Put On, Take Off and Clear calls here
            // change the player's equipment too.
            this.HumanPlayer.EquipmentList = this._equipmentOn;
			
			// Facilities next...
			XElement[] facilitiesArray = game.Element("Facilities").Elements("Facility").ToArray();
			
			foreach(XElement facilityElement in facilitiesArray)
			{
				this._facilitiesPurchased.Add(
					facilityStore.GetFacilityById(Convert.ToInt32(facilityElement.Value))
				);
			}
			
			XElement[] unlockedSkillGroupsArray = game.Element("UnlockedSkillGroupTraining")
											.Elements("SkillGroup").ToArray();
			foreach (XElement unlockedSkillGroup in unlockedSkillGroupsArray)
			{
				this.UnlockedSkillGroupTraining.Add(
					(SkillGroupType)Enum.Parse(
						typeof(SkillGroupType),
						unlockedSkillGroup.Value,
						true
					)
				);
			}
			
			XElement[] unlockedSkillsArray = game.Element("UnlockedSkillTraining")
											.Elements("Skill").ToArray();
			foreach (XElement unlockedSkill in unlockedSkillsArray)
			{
				this.UnlockedSkillTraining.Add(
					(SkillType)Enum.Parse(
						typeof(SkillType),
						unlockedSkill.Value,
						true
					)
				);
			}
			
			XElement newsFeedElement = game.Element("NewsFeed");
			
			if (newsFeedElement != null) // Previously saved game
			{
				// The old feed's handler is removed before the feed is replaced. Otherwise the
				// discarded feed would keep receiving end-of-day calls.
				if (this.newsFeed != null)
				{
					CYVERAGameState.Instance.OnEndOfDayEvent -= this.newsFeed.OnDateAdvanced;
				}
				
				this.newsFeed = NewsFeed.FromXElement(newsFeedElement);

				CYVERAGameState.Instance.OnEndOfDayEvent += this.newsFeed.OnDateAdvanced;
			}
			else // New game
			{
				if (this.newsFeed != null)
				{
					CYVERAGameState.Instance.OnEndOfDayEvent -= this.newsFeed.OnDateAdvanced;
				}
				
				this.newsFeed = new NewsFeed();

				CYVERAGameState.Instance.OnEndOfDayEvent += this.newsFeed.OnDateAdvanced;
			}
			
			// Did the player activate a coin doubler?
			XElement purchasedCoinDoublerElement = game.Element("CoinDoubler");
			if (purchasedCoinDoublerElement != null)
			{
				if (purchasedCoinDoublerElement.Value.ToLower() == "yes")
				{
					this.HasCoinDoubler = true;
				}
				else
				{
					this.HasCoinDoubler = false;
				}
			}
			else
			{
				this.HasCoinDoubler = false;
			}
			
			// Did the player activate a mlbuck doubler?
			XElement purchasedMLBuckDoublerElement = game.Element("MLBuckDoubler");
			if (purchasedMLBuckDoublerElement != null)
			{
				if (purchasedMLBuckDoublerElement.Value.ToLower() == "yes")
				{
					this.HasMLBuckDoubler = true;
				}
				else
				{
					this.HasMLBuckDoubler = false;
				}
			}
			else
			{
				this.HasMLBuckDoubler = false;
			}

			XElement hasSeenTutorialElement = null;
			
			hasSeenTutorialElement = game.Element("HasSeenOnRampTutorial");
			if (hasSeenTutorialElement != null)
			{
				// bool.Parse accepts "True"/"False" in any case, which matches what bool.ToString
				// writes on save.
				this.HasSeenOnRampTutorial = bool.Parse(hasSeenTutorialElement.Value);
			}
			else
			{
				this.HasSeenOnRampTutorial = false;
			}
			
			hasSeenTutorialElement = game.Element("HasSeenBattingTutorial");
			if (hasSeenTutorialElement != null)
			{
				this.HasSeenBattingTutorial = bool.Parse(hasSeenTutorialElement.Value);
			}
			else
			{
				this.HasSeenBattingTutorial = false;
			}
			
			hasSeenTutorialElement = game.Element("HasSeenCatchingTutorial");
			if (hasSeenTutorialElement != null)
			{
				this.HasSeenCatchingTutorial = bool.Parse(hasSeenTutorialElement.Value);
			}
			else
			{
				this.HasSeenCatchingTutorial = false;
			}
			
			hasSeenTutorialElement = game.Element("HasSeenPitchingTutorial");
			if (hasSeenTutorialElement != null)
			{
				this.HasSeenPitchingTutorial = bool.Parse(hasSeenTutorialElement.Value);
			}
			else
			{
				this.HasSeenPitchingTutorial = false;
			}
			
			hasSeenTutorialElement = game.Element("HasSeenThrowingTutorial");
			if (hasSeenTutorialElement != null)
			{
				this.HasSeenThrowingTutorial = bool.Parse(hasSeenTutorialElement.Value);
			}
			else
			{
				this.HasSeenThrowingTutorial = false;
			}
			
			hasSeenTutorialElement = game.Element("HasSeenPromotionPopup");
			if (hasSeenTutorialElement != null)
			{
				this.HasSeenPromotionPopup = bool.Parse(hasSeenTutorialElement.Value);
			}
			else
			{
				this.HasSeenPromotionPopup = false;
			}
			
			hasSeenTutorialElement = game.Element("HasSeenRelegationPopup");
			if (hasSeenTutorialElement != null)
			{
				this.HasSeenRelegationPopup = bool.Parse(hasSeenTutorialElement.Value);
			}
			else
			{
				this.HasSeenRelegationPopup = false;
			}

			XElement hasRatedElement = game.Element("HasRatedThisVersion");
			if (hasRatedElement != null)
			{
				this.HasRatedThisVersion = bool.Parse(hasRatedElement.Value);
			}
			else
			{
				this.HasRatedThisVersion = false; // Just upgraded from an old version
			}

			XElement playerOftheGameElement = game.Element("WasPlayerOfTheGame");
			if (playerOftheGameElement != null)
			{
				this.WasPlayerOfTheGame = bool.Parse(playerOftheGameElement.Value);
			}
			else
			{
				this.WasPlayerOfTheGame = false; // Just upgraded from an old version
			}

			XElement gameVersionElement = game.Element("GameVersion");
			if (gameVersionElement != null)
			{
				string gameVersion = gameVersionElement.Value;

				// A save written under a different version resets the rating flag. An empty
				// version string keeps whatever was loaded above.
				if (!(String.IsNullOrEmpty(gameVersion)))
				{
					// If we just upgraded our version and the player hasn't manually rated us,
					// Show the popup again
					if (gameVersion != CYVERAGameState.CurrentVersion)
					{
						this.HasRatedThisVersion = false;
					}
				}
			}
		}
		
		/// <summary>
		/// Purchases the facility.
		/// </summary>
		/// <param name="facility">Facility.</param>
		public void PurchaseFacility(Facility facility)
		{
			// Ownership is recorded once, but the facility's effects are applied on every call,
			// including when the facility is already owned.
			if (!this._facilitiesPurchased.Contains(facility))
			{
				this._facilitiesPurchased.Add(facility);
			}
			
			foreach (IEffect effect in facility.Effects)
			{
				effect.Apply(-1); // Not item sourced.
			}
		}

		/// <summary>
		/// Changes which tier the player is on, sets HasReachedCYVERA.
		/// </summary>
		/// <param name="tier">New value for which tier the player is on.</param>
		public void ChangeTier(Tier tier)
		{
			PlayerRole currRole = this.HumanPlayer.Role;

			// The tier's integer value is used as an index into the franchise's Teams. This
			// depends on Teams being ordered to match Tier.
			ITeam newTeam = this.HumanPlayer.Team.TeamFranchise.Teams[(int)tier];
			ITeam oldTeam = this.HumanPlayer.Team;

			// The human swaps places with the first player of the same role on the target team.
			// The target team must have at least one such player, or indexing [0] throws.
			IPlayer newPlayer = newTeam.GetPlayersByRole(currRole)[0];

			// UserSim is cleared before either team changes, so nothing simulates with the old
			// roster mid-swap.
			SimManager.Instance.UserSim = null;

			newPlayer.ChangeTeam(oldTeam);
			this.HumanPlayer.ChangeTeam(newTeam);

			if (tier == Tier.CYVERA)
			{
				this.HasReachedCYVERA = true;
			}
			else
			{
				this.HasReachedCYVERA = false;
			}
			
			UiAssetCache.CachePlayerUniform();
			// Saves straight away, so a promotion or relegation is not lost if the game closes.
			DataManager.Instance.SaveUserData();
		}
		
		/// <summary>
		/// Updates data for the human player at end of month.
		/// </summary>
		private void DoEndOfMonthForHumanPlayer()
		{
			// The tallies use the team tier at month end, before the records are smoothed and the
			// latest ones reset.
			this.EndOfMonthVeternMultiplier();
			
			this.HumanPlayer.UpdateSmoothedRecords(1.0f);
			this.HumanPlayer.ResetLatestRecord();
			this.HumanPlayer.ResetLatestPerformanceScore();
			
			// The panel is refreshed only while the main menu is loaded and visible.
			MainMenu mainMenu = ScreenManager.GetLoadedScreen("MainMenu") as MainMenu;
			if ((mainMenu != null) && mainMenu.IsVisible)
			{
				mainMenu.UpdatePlayerInfoPanel();
			}
			
		}
		
		/// <summary>
		/// Updates the human player's data at end of day.
		/// </summary>
		private void DoEndOfDayForHumanPlayer()
		{
			// Energy is restored before records are calculated for the new CurrentDate.
			this.HumanPlayer.RestoreEnergyOnDayAdvanced();
			this.HumanPlayer.CalculateAndSmoothRecords(this.CurrentDate);
			
			// If on main menu, have the stats update if the day has been advanced
			MainMenu mainMenu = ScreenManager.GetLoadedScreen("MainMenu") as MainMenu;
			if ((mainMenu != null) && mainMenu.IsVisible)
			{
				mainMenu.UpdatePlayerInfoPanel();
			}
		}

		/// <summary>
		/// Calculates and sets CYVERAMonthTally and SubCYVERAMonthTally.
		/// </summary>
		private void EndOfMonthVeternMultiplier()
		{
			if (this.HumanPlayer.Team.TeamTier == Tier.CYVERA)
			{
				// Each month at the top tier counts up without limit and zeroes the sub-tier
				// tally.
				++this.CYVERAMonthTally;
				this.SubCYVERAMonthTally = 0;
			}
			else
			{
				// The prefix increment writes the field, then Min caps it. For example, a tally of
				// 10 becomes 11 and is stored as 10, so the sub-tier tally never exceeds 10.
				this.SubCYVERAMonthTally = Mathf.Min(++this.SubCYVERAMonthTally, 10);
			}
		}

		/// <summary>
		/// Gives the player a coin doubler if one hasn't been given already.
		/// </summary>
		public void RestoreCoinDoubler()
		{
			if (!this.HasCoinDoubler)
			{
				this.HasCoinDoubler = true;
			}
		}

		/// <summary>
		/// Adds a coin doubler to the player's inventory.
		/// </summary>
		public void PurchaseCoinDoubler()
		{
			this.HasCoinDoubler = true;
		}

		/// <summary>
		/// Gives the player a mlbuck doubler if one hasn't been given already.
		/// </summary>
		public void RestoreMLBuckDoubler()
		{
			if (!this.HasMLBuckDoubler)
			{
				this.HasMLBuckDoubler = true;
			}
		}
		
		/// <summary>
		/// Adds a mlbuck doubler to the player's inventory.
		/// </summary>
		public void PurchaseMLBuckDoubler()
		{
			this.HasMLBuckDoubler = true;
		}
		
		/// <summary>
		/// Checks to see if the player will start the game of the future warming up.
		/// If so, we will bench this player for the game. Benched means no points for a game.
		/// </summary>
		public bool WillPlayerBeBenched()
		{
			// Any one condition benches the player. With BenchEnergyThreshold 0.25, energy below a
			// quarter of MaxEnergy is enough on its own. The form test is against -MaxForm, and
			// the average test is against minus the mean of the two maxima.
			if (this.HumanPlayer.Energy < (CYVERAGameState.BenchEnergyThreshold * Constants.MaxEnergy) ||
				this.HumanPlayer.Form < (CYVERAGameState.BenchFormThreshold * Constants.MaxForm) ||
				((this.HumanPlayer.Energy + this.HumanPlayer.Form) / 2 <
				(CYVERAGameState.BenchFormAndEnergyAverageThreshold * (Constants.MaxForm + Constants.MaxEnergy)) / 2.0f))
			{
				return true;
			}
			return false;
		}
		
		public bool IsEffectActive<T>()
			where T: IEffect
		{
			// Matches subtypes of T as well, through the "is" test.
			return this.ActiveEffects.Find(e => e is T) != null;
		}
		
		public float GetEffectValueSum<T>(Func<T, bool> filter)
			where T : IEffect
		{
			float ret = (float)0.0;
			
			foreach (IEffect effect in this.ActiveEffects)
			{
				if (!(effect is T))
				{
					continue;
				}
				else if (filter == null)
				{
					// A null filter sums every effect of type T. The result is 0 when none is
					// active.
					ret += effect.EffectValue;
				}
				else if (filter((T)effect))
				{
					ret += effect.EffectValue;
				}
			}
			
			return ret;
		}

		/// <summary>
		/// Gets the instance of the singleton.
		/// If there is no instance, the instance will be created first.
		/// </summary>
		/// <value>The singleton instance.</value>
		public static CYVERAGameState Instance
		{
			get
			{
				// Created lazily on first access. The constructor sets only some fields, and
				// LoadFromDocument fills in the rest.
				if (CYVERAGameState._instance == null)
				{
					CYVERAGameState._instance = new CYVERAGameState();
				}
				return CYVERAGameState._instance;
			}
		}
	}
}
