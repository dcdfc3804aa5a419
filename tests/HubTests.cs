// The legacy hub and its panels, the older team select, login, the sample screens, ads and SDK calls.
using System.IO;
using System.Linq;
using ObjectPersistence;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Exercises screens that the host opens by scene name ("Hub", "SelectTeam", "Login",
    /// "SampleFlowTest") instead of from the title. On the hub, toggles open and close the career,
    /// calendar, store and player-info panels: store purchases move the coin total, options write
    /// PlayerPrefs, and play leads to the lobby, the match or a season-end screen depending on
    /// flags set on SimManager. Other tests cover the login error when there is no server, the
    /// example screen group swapping screens, and offline ads falling back to local defaults. They
    /// also check that reward callbacks and analytics calls run without adding to
    /// EngineLoop.Errors. Each test starts fresh from its own scene.
    /// </summary>
    public class HubTests
    {
        [Fact]
        public void HubPanelsShowTheCareerTheCalendarTheStoreAndTheNewsItems()
        {
            // Opening straight on the hub still leaves a human player in the state, which is read
            // right after.
            string shown = TestGame.Start("Hub");
            IPlayer player = CYVERAGameState.Instance.HumanPlayer;
            Assert.Contains("[screen Hub]", shown);
            Assert.Contains("tabLabel: CAREER", shown);
            shown = TestGame.Do("send Hub OnCareerToggleClicked");
            Assert.Contains("tabLabel: NEWSFEED", shown);
            Assert.Contains("itemValue: " + player.Team.TeamFranchise.Name, shown);
            // The history category must show the current date, formatted with its default
            // ToString.
            Assert.Contains("dateLabel: " + CYVERAGameState.Instance.CurrentDate, TestGame.Do("send CareerPanel OnCategoryClicked history"));
            // Each toggle is sent a second time to close its panel before the next panel is
            // opened.
            TestGame.Do("send Hub OnCareerToggleClicked");
            Assert.Contains("monthLabel: APRIL", TestGame.Do("send Hub OnCalendarToggleClicked"));
            TestGame.Do("send Hub OnCalendarToggleClicked");

            TestGame.Do("send Hub OnStoreToggleClicked");
            TestGame.Do("wait 1");
            // The first store row that holds an item. Its object name is the argument
            // OnItemClicked takes, and its cost is what the purchase must deduct.
            StoreItem row = Object.FindObjectsOfType<StoreItem>().First(s => s.item != null);
            long coins = CYVERAGameState.Instance.InGameCurrency;
            TestGame.Do("send StorePanel OnItemClicked " + row.name);
            TestGame.Do("send buyButton OnClick");
            // Coins fall by exactly the row's cost amount, cast to int to compare with the long
            // total.
            Assert.Equal(coins - (int)row.item.Cost.Amount, CYVERAGameState.Instance.InGameCurrency);
            // The second currency tab lists the bag of coins; after it is bought, coins rise by
            // 1000 over the earlier total.
            TestGame.Do("send currency#2 OnClick");
            TestGame.Do("wait 2");
            TestGame.Do("send StorePanel OnItemClicked 000a_Facility (Bag of Coins)");
            TestGame.Do("send buyButton OnClick");
            Assert.Equal(coins - (int)row.item.Cost.Amount + 1000, CYVERAGameState.Instance.InGameCurrency);
            Assert.Contains("label: GEAR", TestGame.Do("send gear OnClick"));
            // The gear category must list the first bat in the equipment store.
            Assert.Contains("nameLabel: " + DataManager.Instance.EquipmentStore.GetEquipment().First(e => e.EquipmentType == EquipmentType.Bat).Name, TestGame.Do("wait 2"));
            TestGame.Do("send Hub OnStoreToggleClicked");

            TestGame.Do("send 003_B_NewsItem OnClick");   // OPTIONS
            // The low music button stores 0.5 as MusicVolume.
            TestGame.Do("send OptionsPanel OnOptionButtonClicked musicLowButton");
            Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume"));
            shown = TestGame.Do("send 002_B_NewsItem OnClick");   // HEAD TO HEAD
            // This news item leads to the login screen, and its back handler returns to the hub.
            Assert.Contains("[screen Login]", shown);
            Assert.Contains("[screen Hub]", TestGame.Do("send Login OnBackClicked"));
        }

        [Fact]
        public void HubPlayerInfoTrainsBuysASkillAndPlayLeadsToPostEventLobbyAndMatch()
        {
            TestGame.Start("Hub");
            // Enough bucks are set so that the skill purchase can be paid.
            CYVERAGameState.Instance.MLBucks = 100;
            TestGame.Do("send Hub OnPlayerInfoToggleClicked");
            TestGame.Do("send skillsPanel/Page_00/list/table/00_SkillItem OnClick");
            // Opening the skill's description asks for confirmation; confirming returns to the hub
            // and lowers the bucks.
            Assert.Contains("console: Would you like to increase", TestGame.Do("send 00d_SkillDescription OnClick"));
            long bucks = CYVERAGameState.Instance.MLBucks;
            Assert.Contains("[screen Hub]", TestGame.Do("send BuySkill OnConfirmClicked"));
            Assert.True(CYVERAGameState.Instance.MLBucks < bucks);

            TestGame.Do("send PlayerInfoTabPanel OnTabClicked trainingTab");
            string shown = TestGame.Do("send trainingPanel/Page_00/list/table/00_SkillItem OnClick");
            Assert.Contains("headerLabel: TRAINING SUMMARY", shown);
            // After a training session, the last training date is no longer before the current
            // date.
            Assert.False(CYVERAGameState.Instance.Training.LastTrainingDate.LessThan(CYVERAGameState.Instance.CurrentDate));

            ScreenManager.ShowScreen("Hub");   // the older PostEvent went back to the hub; now it opens MainMenu
            Assert.Contains("playLabel: PLAY", TestGame.Do("wait 1"));   // the first day is a game day
            IBallGame game = SimManager.Instance.UserSim.BallGame;
            // Play on a game day opens the lobby, whose home team label is the upper-cased home
            // team of the user sim's game.
            Assert.Contains("homeTeamNameLabel: " + game.HomeclubTeam.Name.ToUpper(), TestGame.Do("send Hub OnPlayClicked"));
            Assert.Contains("[screen MatchScreen]", TestGame.Do("send MatchLobbyPanel OnPlayClicked"));

            ScreenManager.ShowScreen("Hub");
            SimManager.Instance.EndOfSeason = true;   // as SimManager.SimToEndOfSeason leaves it, without simming a season here
            // With EndOfSeason set, play shows SEASON COMPLETE and sets
            // PostEvent.EndOfSeasonScreenShown.
            Assert.Contains("headerLabel: SEASON COMPLETE", TestGame.Do("send Hub OnPlayClicked"));
            Assert.True(PostEvent.EndOfSeasonScreenShown);
            ScreenManager.ShowScreen("Hub");
            // With EndOfPlayoffs set, play first shows the New Season label, and after two seconds
            // the PLAYOFFS COMPLETE! header.
            SimManager.Instance.EndOfPlayoffs = true;
            Assert.Contains("label: New Season", TestGame.Do("send Hub OnPlayClicked"));
            Assert.Contains("headerLabel: PLAYOFFS COMPLETE!", TestGame.Do("wait 2"));
        }

        [Fact]
        public void OlderTeamSelectPicksTeamPositionAndNameThenOpensMainMenu()
        {
            string shown = TestGame.Start("SelectTeam");
            // The position step stays disabled until a team has been picked.
            Assert.Contains("PositionStep: POSITION (disabled)", shown);
            // The team is recorded so that its franchise can be compared with the created
            // player's.
            ITeam team = Object.FindObjectsOfType<TeamContainer>().First().Team;
            Assert.Contains("PositionStep: POSITION", TestGame.Do("send TeamContainer(Clone) OnClick"));
            TestGame.Do("send TeamContainer(Clone) OnClick");
            Assert.DoesNotContain("(disabled)", TestGame.Do("send CatcherContainer OnClick"));
            TestGame.Do("send CatcherContainer OnClick");
            TestGame.Do("send createButton OnClick");
            // Create without both names keeps the team select open.
            Assert.Contains("[screen SelectTeam]", TestGame.Do("wait 2"));   // no name yet
            TestGame.Do("send firstNameInput OnInput Sam");
            TestGame.Do("send lastNameInput OnInput Reed");
            TestGame.Do("send createButton OnClick");
            shown = TestGame.Do("wait 2");
            Assert.Contains("[screen MainMenu]", shown);
            Assert.Contains("nameLabel: Sam Reed", shown);
            IPlayer player = CYVERAGameState.Instance.HumanPlayer;
            Assert.Equal(PlayerRole.Catcher, player.Role);
            // Franchise ids are compared rather than team objects.
            Assert.Equal(team.TeamFranchise.Id, player.Team.TeamFranchise.Id);
            Assert.Equal(1, PlayerPrefs.GetInt("PlayerCreated"));
        }

        [Fact]
        public void LoginReportsThatThereIsNoServer()
        {
            TestGame.Start("Login");
            TestGame.Do("send emailInput OnInput me@example.org");
            TestGame.Do("send passwordInput OnInput secret");
            // Login fails with a connection error, and the network layer then reports that it is
            // not logged in.
            Assert.Contains("errorLabel: Unable to connect", TestGame.Do("send Login OnLoginClicked"));
            Assert.False(CYVERA.Network.DynastyNetwork.Instance.IsLoggedIn());
        }

        [Fact]
        public void SampleFlowLoadsTheExampleGroupAndSwitchesScreens()
        {
            TestGame.Start("SampleFlowTest");
            // Loading the example group opens its main menu.
            Assert.Contains("[screen ExampleMainMenu]", TestGame.Do("send LoadScreens OnClick"));
            string shown = TestGame.Do("send Settings OnClick");
            Assert.Contains("[screen ExampleSettings]", shown);
            // After switching to settings, the example main menu is gone from the printout, so one
            // screen replaces the other instead of stacking on it.
            Assert.DoesNotContain("ExampleMainMenu", shown);
            Assert.Contains("[screen ExampleMainMenu]", TestGame.Do("send Back OnClick"));
        }

        [Fact]
        public void OfflineAdsFallBackToTheDefaultsAndSdkCallsAreAccepted()
        {
            TestGame.Start();
            AdManager ads = AdManager.Instance;
            // Offline, the news feed ad falls back to its default link, and the loading-screen ad
            // still has a texture.
            Assert.Equal("http://promo.example/bpe", ads.GetNewsFeedAd().m_link);
            Assert.NotNull(ads.GetLoadingScreenAd().m_texture);
            Assert.Null(ads.GetAdboardTexture("AdsJ"));
            // No texture exists for AdsJ, yet its folder under the persistent data path has been
            // created.
            Assert.True(Directory.Exists(System.IO.Path.Combine(Application.persistentDataPath, "Ads", "Adboards", "AdsJ")));

            // Builds a ticker entry from the NewsAdItem prefab so that its tap handler can be sent
            // directly.
            var item = NewsFeedAdItem.GenerateItem(new GameObject("ticker"), Resources.Load<GameObject>("NewsAdItem"), 0f);
            int errors = EngineLoop.Errors.Count;
            // Console output is redirected around the GoToAddress message; the OpenURL line
            // captured there shows the default link was followed.
            TextWriter console = System.Console.Out, output = new StringWriter();
            System.Console.SetOut(output);
            item.SendMessage("GoToAddress");
            System.Console.SetOut(console);
            Assert.Contains("[OpenURL] http://promo.example/bpe", output.ToString());

            long coins = CYVERAGameState.Instance.InGameCurrency;
            // A reward named coins with quantity 25 adds exactly 25 coins.
            TestGame.Find<PlayHavenReward>("PlayHavenReward").SendMessage("OnPlayHavenRewardGiven", new PlayHaven.Reward { name = "coins", quantity = 25 });
            Assert.Equal(coins + 25, CYVERAGameState.Instance.InGameCurrency);
            FlurryEvents.LogEvent(FlurryEvents.Ad_Clicked, new System.Collections.Generic.Dictionary<string, string>());
            // The error count recorded before the ad item's message is unchanged, so neither the
            // tap, the reward nor the analytics event logged an engine error.
            Assert.Equal(errors, EngineLoop.Errors.Count);
        }
    }
}
