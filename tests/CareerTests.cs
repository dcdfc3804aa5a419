// A new career from the title screen, the main menu it opens on, and continuing it at the next start.
using System.IO;
using System.Linq;
using ObjectPersistence;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Drives the game through the test host's text commands: each TestGame.Do sends an event or
    /// advances time, then returns a printout of the visible screens and labels, which the asserts
    /// search for "[screen X]" and "name: value" lines. A new career runs from the title's continue
    /// and ok buttons, through the team and position buttons and the two name inputs, to the main
    /// menu. The tests then check the shared CYVERAGameState singleton, PlayerPrefs and the save
    /// file under the persistent data path. Every test begins with TestGame.Start, which resets
    /// that shared state; with keepData it restarts over what was saved, and that is how continuing
    /// a career at the next start is checked.
    /// </summary>
    public class CareerTests
    {
        /// <summary>
        /// Read again on every use, because each Start replaces the game state singleton and a
        /// player kept from before would belong to the old one.
        /// </summary>
        static IPlayer Human => CYVERAGameState.Instance.HumanPlayer;

        [Fact]
        public void NewCareerTakesTheLastTeamPositionAndNameChosenAndWaitsForBothNames()
        {
            TestGame.Start();
            TestGame.Do("send continueButton OnClick");
            TestGame.Do("wait 1");
            TestGame.Do("send okButton OnClick");
            // Two teams and then two positions are tapped in turn; the asserts below expect the
            // last of each to be the one kept, that is 03_Team as the Anchors and 02_Position as
            // catcher.
            TestGame.Do("send 00_Team OnClick");
            TestGame.Do("send 03_Team OnClick");
            TestGame.Do("send 01_Position OnClick");
            Assert.Contains("positionButton: CATCHER", TestGame.Do("send 02_Position OnClick"));
            TestGame.Do("send playerInfoButton OnClick");
            // With only the first name typed, CONFIRM stays disabled. Tapping it anyway leaves the
            // team select open and PlayerCreated at 0, so nothing is created until both names are
            // set.
            Assert.Contains("NavButton4: CONFIRM (disabled)", TestGame.Do("send firstNameInput OnInput Ann"));
            Assert.Contains("[screen NewSelectTeam]", TestGame.Do("send NavButton4 OnClick"));
            Assert.Equal(0, PlayerPrefs.GetInt("PlayerCreated", 0));
            Assert.Contains("NavButton4: CONFIRM", TestGame.Do("send lastNameInput OnInput Lee"));
            TestGame.Do("send NavButton4 OnClick");
            string menu = TestGame.Do("wait 3");
            Assert.Contains("[screen MainMenu]", menu);
            // Takes the first printout line that starts with "ovrValue: " and parses what follows
            // that 10-character prefix; for example "  ovrValue: 13" trims to "ovrValue: 13" and
            // yields 13.
            Assert.InRange(int.Parse(menu.Split('\n').First(l => l.Trim().StartsWith("ovrValue: ")).Trim().Substring(10)), 10, 16);   // a catcher starts at the A level too

            Assert.Equal("Ann Lee", Human.Name);
            Assert.Equal(PlayerRole.Catcher, Human.Role);
            Assert.Equal("Anchors", Human.Team.TeamFranchise.Name);
            Assert.Equal(Tier.A_Advanced, Human.Team.TeamTier);
            // The ids are sorted before comparing, so the order in which the gear is worn does not
            // matter.
            Assert.Equal(new[] { 0, 43, 52, 66 }, CYVERAGameState.Instance.EquipmentWorn.Select(e => e.Id).OrderBy(i => i));
            Assert.Equal(0, CYVERAGameState.Instance.GetItemInSlot(0).Id);
            // PlayerCreated becomes 1, and the save file exists, only after the second confirm has
            // succeeded.
            Assert.Equal(1, PlayerPrefs.GetInt("PlayerCreated", 0));
            Assert.True(File.Exists(Application.persistentDataPath + "/CYVERAGameState.xml"));
        }

        [Fact]
        public void ACareerStartsWithTheSameSkillsOnADeviceWithADecimalComma()
        {
            // Raw skill values ordered by skill type, so that two careers can be compared element
            // by element.
            int[] Skills() => Human.Skills.Values.OrderBy(s => s.Type).Select(s => s.RawValue).ToArray();
            TestGame.Start();
            TestGame.NewCareer("03_Team", "02_Position");
            int[] expected = Skills();

            // The same team and position on a culture whose decimal separator is a comma must give
            // exactly the same raw skills, so the new-career values must not change with the
            // number format.
            TestGame.Start(culture: "de-DE");
            Assert.Contains("[screen MainMenu]", TestGame.NewCareer("03_Team", "02_Position"));
            Assert.Equal(expected, Skills());
        }

        [Fact]
        public void NewGameOverACareerAsksFirstAndCarriesTheCurrenciesIntoTheNextOne()
        {
            TestGame.Start();
            TestGame.NewCareer("00_Team", "03_Position", "Bo", "Ray");
            // Known amounts are set directly on the state so that the carry-over can be checked
            // against them.
            CYVERAGameState.Instance.InGameCurrency = 1234;
            CYVERAGameState.Instance.MLBucks = 56;
            // Closing the main menu returns to the title, which offers CONTINUE because a career
            // now exists.
            string shown = TestGame.Do("send closeButton OnClick");
            Assert.Contains("continueButton: CONTINUE", shown);
            // NEW GAME over an existing career first opens a confirmation popup; No closes it and
            // leaves PlayerCreated at 1.
            Assert.Contains("caption: NEW GAME", TestGame.Do("send newGameButton OnClick"));
            Assert.DoesNotContain("[popup", TestGame.Do("send noButton OnClick"));
            Assert.Equal(1, PlayerPrefs.GetInt("PlayerCreated", 0));

            TestGame.Do("send newGameButton OnClick");
            // Yes goes to the team select; the steps after it repeat the new-career flow with
            // 05_Team and 01_Position.
            Assert.Contains("[screen NewSelectTeam]", TestGame.Do("send yesButton OnClick"));
            TestGame.Do("wait 1");
            TestGame.Do("send okButton OnClick");
            TestGame.Do("send 05_Team OnClick");
            TestGame.Do("send 01_Position OnClick");
            TestGame.Do("send playerInfoButton OnClick");
            TestGame.Do("send firstNameInput OnInput Cy");
            TestGame.Do("send lastNameInput OnInput Dee");
            TestGame.Do("send NavButton4 OnClick");
            shown = TestGame.Do("wait 3");
            Assert.Contains("nameLabel: Cy Dee", shown);
            Assert.Equal("Badgers", Human.Team.TeamFranchise.Name);
            Assert.Equal(PlayerRole.Pitcher, Human.Role);
            // The replacing career still holds the 1234 coins and 56 bucks set on the one it
            // replaced.
            Assert.Equal(1234, CYVERAGameState.Instance.InGameCurrency);
            Assert.Equal(56, CYVERAGameState.Instance.MLBucks);
        }

        [Fact]
        public void MainMenuShowsPlayerGearNavigationCurrenciesAndNews()
        {
            TestGame.Start();
            string shown = TestGame.NewCareer("02_Team", "06_Position", "Dan", "Fox");
            Assert.Contains("[screen MainMenu]", shown);
            Assert.Contains("nameLabel: Dan Fox", shown);
            // The expected text is built with Constants.RoleToShortString rather than written out.
            Assert.Contains("positionLabel: " + Constants.RoleToShortString(PlayerRole.Shortstop), shown);
            Assert.Contains("tierCurrent: A", shown);
            // Each of the four worn slots must show its item's name, which matches the "4 of 4"
            // slot count checked next.
            foreach (var slot in new[] { EquipmentType.HeadWear, EquipmentType.Glove, EquipmentType.Footwear, EquipmentType.Accessory })
                Assert.Contains("itemNameLabel: " + Human.GetEquipmentInSlot(slot).Name, shown);
            Assert.Contains("equipmentSlotsLabel: 4 of 4 SLOTS USED", shown);
            Assert.Contains("description: " + CYVERAGameState.Instance.GetItemInSlot(0).Title, shown);
            Assert.Contains("facilitiesButton: FACILITIES", shown);
            foreach (string nav in new[] { "NavButton1: STATISTICS", "NavButton2: MILESTONES", "NavButton3: TRAINING", "NavButton4: PLAY" })
                Assert.Contains(nav, shown);
            // In the printout, amounts are prefixed with "(coin)" and "(buck)" markers.
            Assert.Contains("coinLabel: (coin)" + CYVERAGameState.Instance.InGameCurrency, shown);
            Assert.Contains("buckLabel: (buck)" + CYVERAGameState.Instance.MLBucks, shown);
            Assert.Contains("monthLabel: " + CYVERAGameState.Instance.CurrentDate.ToMonthString().ToUpper(), shown);

            Assert.Contains("news: NEXT GAME", shown);   // announced after the bar showed
        }

        [Fact]
        public void ContinueAtTheNextStartShowsTheSameCareer()
        {
            TestGame.Start();
            TestGame.NewCareer("04_Team", "08_Position", "Eve", "Gil");
            TestGame.Do("wait 5");
            // Team, count of A-tier games, date, coins, worn gear and skills are all recorded
            // before the restart and compared after it.
            int team = Human.Team.Id, games = DataManager.Instance.BallGameDataStore.GetBallGamesInTier(Tier.A_Advanced).Count();
            string date = CYVERAGameState.Instance.CurrentDate.ToString();
            long coins = CYVERAGameState.Instance.InGameCurrency;
            int[] gear = CYVERAGameState.Instance.EquipmentWorn.Select(e => e.Id).OrderBy(i => i).ToArray();
            // Skills are listed in enum order, skipping types the player lacks; the same
            // expression is used after the reload so the positions line up.
            int[] skills = Enums.Get<SkillType>().Where(t => Human.GetSkill(t) != null).Select(t => Human.GetSkill(t).RawValue).ToArray();

            // Restarting over the saved data shows both CONTINUE and NEW GAME on the title.
            string shown = TestGame.Start(keepData: true);
            Assert.Contains("continueButton: CONTINUE", shown);
            Assert.Contains("newGameButton: NEW GAME", shown);
            TestGame.Do("send continueButton OnClick");
            shown = TestGame.Do("wait 2");
            Assert.Contains("[screen MainMenu]", shown);
            Assert.Contains("nameLabel: Eve Gil", shown);
            Assert.Contains("coinLabel: (coin)" + coins, shown);
            Assert.Equal(team, Human.Team.Id);
            Assert.Equal(date, CYVERAGameState.Instance.CurrentDate.ToString());
            Assert.Equal(games, DataManager.Instance.BallGameDataStore.GetBallGamesInTier(Tier.A_Advanced).Count());
            Assert.Equal(gear, CYVERAGameState.Instance.EquipmentWorn.Select(e => e.Id).OrderBy(i => i));
            Assert.Equal(0, CYVERAGameState.Instance.GetItemInSlot(0).Id);
            Assert.Equal(skills, Enums.Get<SkillType>().Where(t => Human.GetSkill(t) != null).Select(t => Human.GetSkill(t).RawValue));
        }
    }
}
