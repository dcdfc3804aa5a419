// Store jobs from MainMenu on a new career: training, equipment, items, facilities, purchases; then the
// rules they rest on (costs and currencies, wear, training energy, effect expiry).
using System.Linq;
using ObjectPersistence;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StoreTests
    {
        /// <summary>
        /// State and Player are properties, so each access fetches the singleton again and the
        /// player it holds now. They follow whichever instance TestGame.Start has set up rather
        /// than one cached from an earlier test.
        /// </summary>
        static CYVERAGameState State => CYVERAGameState.Instance;
        static IPlayer Player => State.HumanPlayer;

        /// <summary>A new career (shortstop) up to MainMenu.</summary>
        static string NewCareer()
        {
            TestGame.Start();
            string shown = TestGame.NewCareer("00_Team", "06_Position", "Sam", "Store");
            Assert.Contains("[screen MainMenu]", shown);
            return shown;
        }

        /// <summary>
        /// Each call ends one TimePeriod.Game. Equipment wear and item durations are counted in
        /// these periods, so the tests below drive them with this. For example, 10 calls take a
        /// worn cap from 1 to 0.75.
        /// </summary>
        static void EndGames(int n) { for (int i = 0; i < n; i++) State.OnTimePeriodFinished(TimePeriod.Game); }

        [Fact]
        public void TrainingSpendsEnergyAndRaisesTheBar()
        {
            NewCareer();
            string before = TestGame.Do("send NavButton3 OnClick");
            Assert.Contains("m_statName: BATTING", before);
            int energy = Player.EnergyUncapped;
            float level = new SkillGroup(SkillGroupType.Batting, Player).ToLevelFloat();
            string after = TestGame.Do("send Batting/Train/Banner OnClick") + TestGame.Do("wait 2");
            // Training deducts 15% of MaxEnergy, rounded to an int. With a MaxEnergy of 100, that
            // is 15 points.
            Assert.Equal(energy - Mathf.RoundToInt(0.15f * Constants.MaxEnergy), Player.EnergyUncapped);
            Assert.True(new SkillGroup(SkillGroupType.Batting, Player).ToLevelFloat() > level);
            Assert.Equal(State.CurrentDate.ToString(), State.Training.LastTrainingDate.ToString());
            // The bar is read after the last Skills screen in the combined output. This compares
            // it with the screen as redrawn after the wait, not with an earlier dump that "wait 2"
            // might also contain.
            Assert.NotEqual(Bar(before), Bar(after.Substring(after.LastIndexOf("[screen Skills]"))));
            Assert.False(ScreenManager.Instance.BlockInput);
        }

        /// <summary>
        /// Skips lines until the first one mentioning BATTING, then takes the first m_bar line from
        /// there. First throws if no such line exists, which fails the test instead of comparing
        /// empty strings.
        /// </summary>
        static string Bar(string shown) => shown.Split('\n').SkipWhile(l => !l.Contains("BATTING")).First(l => l.Contains("m_bar:")).Trim();

        [Fact]
        public void EquipmentIsBoughtEquippedWornAndRepaired()
        {
            NewCareer();
            string shown = TestGame.Do("send iconButton OnClick");   // the hat slot
            Assert.Contains("BATTING HELMET", shown);
            Assert.Contains("(coin)400", TestGame.Do("send item2/bannerButton OnClick"));
            shown = TestGame.Do("send yesButton OnClick");
            // A new career starts with 500 coins. The 400-coin helmet leaves 100, and the next
            // check expects the same figure in the screen's coin label.
            Assert.Equal(100, State.InGameCurrency);
            Assert.Contains("coinLabel: (coin)100", shown);
            Assert.Equal("Batting Helmet", Player.GetEquipmentInSlot(EquipmentType.HeadWear).Name);
            Assert.Contains("label: EQUIP", shown);
            // Clicking the first item equips the Practice Cap without a purchase. Coins stay at
            // 100, which the repair check at the end relies on.
            TestGame.Do("send item1/bannerButton OnClick");
            Equipment cap = Player.GetEquipmentInSlot(EquipmentType.HeadWear);
            Assert.Equal("Practice Cap", cap.Name);

            EndGames(10);
            // Ten finished games cost the equipped cap a quarter of its durability, so each game
            // removes 2.5%.
            Assert.Equal(0.75f, cap.Durability.CurrentPercentageLeft);
            // The repair cost is read before repairing, because repairing restores durability to
            // 1, and the next test shows that the cost grows with wear.
            int cost = Mathf.RoundToInt(cap.RefillCost.Amount);
            Assert.Contains("label: REPAIR", TestGame.Do("send Equipment OnRefresh"));
            shown = TestGame.Do("send item1/bannerButton OnClick");
            Assert.Contains("titleLabel: REPAIR", shown);
            TestGame.Do("send yesButton OnClick");
            Assert.Equal(100 - cost, State.InGameCurrency);
            Assert.Equal(1f, cap.Durability.CurrentPercentageLeft);
        }

        [Fact]
        public void ItemIsBoughtUsedAndItsEffectEnds()
        {
            NewCareer();
            TestGame.Do("send itemButton#2 OnClick");
            Assert.Contains("(coin)150", TestGame.Do("send item4/buyBanner OnClick"));
            string shown = TestGame.Do("send yesButton OnClick");
            // 500 coins minus the 150-coin item leaves 350. The bought item is expected in slot 1.
            Assert.Equal(350, State.InGameCurrency);
            Assert.Equal(4, State.GetItemInSlot(1).Id);
            Assert.Contains("label: USE", shown);
            TestGame.Do("send item4/useBanner OnClick");
            Assert.All(Player.GetSkillsInGroup(SkillGroupType.Batting), s => Assert.Equal(3, s.Boost));

            // One game into the item's effect the UI shows it as still active. After two more
            // games the batting boost is gone, the slot is emptied and no effect from item 4
            // remains, so the effect lasts three games.
            EndGames(1);
            Assert.Contains("ACTIVE / 67", TestGame.Do("send Items OnRefresh"));
            EndGames(2);
            Assert.All(Player.GetSkillsInGroup(SkillGroupType.Batting), s => Assert.Equal(0, s.Boost));
            Assert.Null(State.GetItemInSlot(1));
            Assert.DoesNotContain(State.ActiveEffects, e => e.SourceItemID == 4);
        }

        [Fact]
        public void FacilityOfEachTypeIsBoughtAndActsOnThePlayer()
        {
            NewCareer();
            TestGame.Do("send facilitiesButton OnClick");
            string shown = "";
            for (int i = 0; i < 5; i++) { TestGame.Do("send facility" + i + "/banner OnClick"); shown = TestGame.Do("send yesButton OnClick"); }
            // Only the last confirmation's screen is counted. It must show all five facilities at
            // level 1.
            Assert.Equal(5, shown.Split('\n').Count(l => l.Contains("levelLabel: LVL 1")));
            // The five facilities together cost exactly the starting 500 coins. The final LOW
            // FUNDS check depends on the balance being zero.
            Assert.Equal(0, State.InGameCurrency);
            Assert.Equal(new[] { 1, 4, 7, 10, 13 }, State.FacilitiesOwned.Select(f => f.Id).OrderBy(i => i));
            Assert.All(Player.GetSkillsInGroup(SkillGroupType.Running), s => Assert.Equal(0.1f, s.TrainingBuff));
            // Batting training normally costs 0.15 of energy, and the owned facilities cut that by
            // 5%, giving -0.1425. The comparison uses 4 decimal places.
            Assert.Equal(-0.15f * 0.95f, DataManager.Instance.TrainingStore.GetEnergy(SkillGroupType.Batting), 4);
            Assert.Contains("titleLabel: LOW FUNDS", TestGame.Do("send facility0/banner OnClick"));
        }

        [Fact]
        public void CurrencyPacksAreBoughtWithBucksAndRealMoneyIsNeverCredited()
        {
            NewCareer();
            Assert.Contains("nameLabel: CHEST OF COINS", TestGame.Do("send coinButton OnClick"));
            Assert.Contains("itemLabel: CHEST OF COINS", TestGame.Do("send bannerText#2 OnClick"));
            TestGame.Do("send noButton OnClick");
            TestGame.Do("send bannerText OnClick");
            string shown = TestGame.Do("send yesButton OnClick");
            // Both balances are compared as longs in one tuple. Coins rise from 500 to 1500 while
            // bucks remain 0.
            Assert.Equal((1500L, 0L), (State.InGameCurrency, State.MLBucks));
            Assert.Contains("coinLabel: (coin)1500", shown);

            Assert.Contains("nameLabel: STACK OF BUCKS", TestGame.Do("send MLBuckButton OnClick"));
            // A real-money pack reports failure and credits nothing. Bucks arrive only when the
            // purchase is completed through TestOnlyCompletePurchase, here 20 for bucks_20.
            Assert.Contains("text: Purchase failed", TestGame.Do("send bannerText OnClick"));
            Assert.Equal(0L, State.MLBucks);
            GoogleIAB.TestOnlyCompletePurchase("bucks_20");
            Assert.Equal(20L, State.MLBucks);
        }

        [Fact]
        public void CostsAreChargedInTheirCurrencyOnlyWhenAffordable()
        {
            NewCareer();
            // The value is far beyond int range, which checks that the balance keeps all 64 bits
            // through the setter and getter.
            State.InGameCurrency = 123456789012L;
            Assert.Equal(123456789012L, State.InGameCurrency);
            // The private coins field must not hold the plain balance. Reading it by reflection
            // shows that the stored form differs from what InGameCurrency returns.
            Assert.NotEqual(123456789012L, (long)typeof(CYVERAGameState).GetField("coins", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(State));
            // Shuffle and Unshuffle must round-trip the extremes, zero, -1 and a mixed bit
            // pattern.
            foreach (long x in new[] { 0L, -1L, long.MaxValue, long.MinValue, 0xFFFF0000FFFFL }) Assert.Equal(x, Encryption.Unshuffle(Encryption.Shuffle(x)));

            // The balance falls between showing and confirming: nothing is charged or bought.
            State.InGameCurrency = 500;
            Equipment helmet = DataManager.Instance.EquipmentStore.GetEquipmentByID(55);
            PurchasePopup.ShowBuy(helmet, 1);
            // The short wait lets the popup open at the 500 balance. The balance then drops to 300
            // before confirming, below the 400 price.
            TestGame.Do("wait 0.1");
            State.InGameCurrency = 300;
            TestGame.Do("send yesButton OnClick");
            Assert.Equal(300, State.InGameCurrency);
            Assert.DoesNotContain(State.EquipmentOwned, e => e.Id == 55);

            // At 99 items owned the quantity is 0: nothing is charged and nothing refunded.
            Item drink = DataManager.Instance.ItemStore.GetItemById(0);
            while (State.GetNumItemsOwned(0) < 100) State.AddItem(drink);
            // With 100 drinks already held, the popup is shown for one more.
            PurchasePopup.ShowBuy(drink, 1);
            Assert.Contains("costLabel: (coin)0", TestGame.Do("wait 0.1"));
            TestGame.Do("send yesButton OnClick");
            Assert.Equal(300, State.InGameCurrency);

            // BuySkill charges bucks for one level and refuses when short, giving nothing away.
            Skill con = Player.GetSkill(SkillType.CON);
            // The level is taken before either attempt. Both checks compare against it: unchanged
            // after the refused buy, one higher after the paid one.
            int level = con.ToLevel();
            State.MLBucks = 0;
            BuySkill.SetupForSkill(con);
            ScreenManager.ShowScreen("BuySkill");   // as the hub's skill item does
            TestGame.Do("send confirmButton OnClick");
            Assert.Equal((0L, level), (State.MLBucks, con.ToLevel()));
            State.MLBucks = 100;
            BuySkill.SetupForSkill(con);
            ScreenManager.ShowScreen("BuySkill");
            TestGame.Do("send confirmButton OnClick");
            Assert.Equal(level + 1, con.ToLevel());
            // The exact price is not fixed here, only bounded. At least one buck and at most level
            // + 1 bucks are charged.
            Assert.True(State.MLBucks < 100 && State.MLBucks >= 100 - (level + 1));
        }

        [Fact]
        public void OnlyWornGearWearsAndRepairCostGrowsWithWear()
        {
            NewCareer();
            Equipment worn = Player.GetEquipmentInSlot(EquipmentType.Glove);
            // The spare is owned but never equipped. It must keep full durability while the
            // equipped glove wears.
            Equipment spare = State.PurchaseEquipment(DataManager.Instance.EquipmentStore.GetEquipmentByID(1));
            float cost = worn.RefillCost.Amount;
            EndGames(20);
            // Twenty games halve the worn glove, matching the 2.5% per game seen in the cap test.
            Assert.Equal(0.5f, worn.Durability.CurrentPercentageLeft);
            Assert.Equal(1f, spare.Durability.CurrentPercentageLeft);
            Assert.True(worn.RefillCost.Amount > cost);
            Assert.Equal(CurrencyType.InGameCurrency, worn.RefillCost.CurrencyType);
        }

        [Fact]
        public void TrainingIsRefusedWithoutEnergyAndRestRestoresIt()
        {
            NewCareer();
            TestGame.Do("send NavButton3 OnClick");
            // Leaves the player at 10% of MaxEnergy, below the 15% a training session costs, so
            // the Running session is refused.
            Player.DecreaseEnergy(Player.EnergyUncapped - 0.1f * Constants.MaxEnergy);
            int energy = Player.EnergyUncapped;
            float level = new SkillGroup(SkillGroupType.Running, Player).ToLevelFloat();
            Assert.Contains("NOT ENOUGH ENERGY", TestGame.Do("send Running/Train/Banner OnClick"));
            Assert.Equal(energy, Player.EnergyUncapped);
            Assert.Equal(level, new SkillGroup(SkillGroupType.Running, Player).ToLevelFloat());

            State.Training.ConsecutiveTrainingDays = 3;
            DataManager.Instance.TrainingStore.Rest(Player);
            // Resting after three consecutive training days restores 0.3 × 1.2 = 36% of MaxEnergy,
            // rounded. With MaxEnergy 100, that adds 36 points.
            Assert.Equal(energy + Mathf.RoundToInt(0.3f * 1.2f * Constants.MaxEnergy), Player.EnergyUncapped);
        }

        [Fact]
        public void TimedEffectsEndWithTheirPeriodAndInstantOnesAreSpent()
        {
            NewCareer();
            Item pillow = DataManager.Instance.ItemStore.GetItemById(14);
            State.AddItem(pillow);
            // The last purchased entry is the one the store owns, so that copy is used rather than
            // the catalogue item.
            Item owned = State.ItemsPurchased.Last();
            UseItemUI.Use(owned);
            Assert.True(State.IsEffectActive<EnergyRegainIncreaseEffect>());
            // The pillow's effect is timed in days rather than games. After three finished days it
            // is over and the item is gone.
            for (int i = 0; i < 3; i++) State.OnTimePeriodFinished(TimePeriod.Day);
            Assert.False(State.IsEffectActive<EnergyRegainIncreaseEffect>());
            Assert.DoesNotContain(State.ItemsPurchased, i => i.Id == 14);

            Player.DecreaseEnergy(0.5f * Constants.MaxEnergy);
            int energy = Player.EnergyUncapped;
            UseItemUI.Use(State.GetItemInSlot(0));
            // The drink in slot 0 adds 25% of MaxEnergy at once. The earlier 50% drain leaves room
            // below the cap so the full amount shows. The drink is then no longer owned.
            Assert.Equal(energy + Mathf.RoundToInt(0.25f * Constants.MaxEnergy), Player.EnergyUncapped);
            Assert.Equal(0, State.GetNumItemsOwned(0));
        }
    }
}
