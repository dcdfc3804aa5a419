// Match, season days, calendar and standings, played from a new career through the host's screens.
using System;
using System.IO;
using System.Linq;
using ObjectPersistence;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MatchTests
    {
        static string Do(params string[] lines) => lines.Select(TestGame.Do).ToList().Last();
        static CYVERAGameState State => CYVERAGameState.Instance;
        static IPlayer Human => State.HumanPlayer;

        /// <summary>A new career (left fielder of the first franchise), on the main menu with today's game ready.</summary>
        static void NewCareer()
        {
            TestGame.Start();
            Do("send continueButton OnClick", "send okButton OnClick", "send 00_Team OnClick", "send NavButton4 OnClick", "send 07_Position OnClick",
               "send NavButton4 OnClick", "send firstNameInput OnInput Joe", "send lastNameInput OnInput Tester", "send NavButton4 OnClick", "wait 5");
            Assert.True(SimManager.Instance.UserSim != null, Do("print"));
        }

        /// <summary>Runs frames until done, in steps of a quarter second (the fastest sim speed waits 0.23 s between plays).</summary>
        static bool Until(Func<bool> done, float seconds)
        {
            float step = EngineLoop.FrameTime;
            EngineLoop.FrameTime = 0.25f;
            try { return EngineLoop.RunUntil(done, seconds); }
            finally { EngineLoop.FrameTime = step; }
        }

        static string Label(string printout, string name) => printout.Split('\n').Select(l => l.Trim()).First(l => l.StartsWith(name + ": ")).Substring(name.Length + 2);

        static bool UserWon(IBallGame g) => (g.HomeclubTeam == Human.Team) == (g.HomeclubScore > g.AwayScore);

        /// <summary>Sims from the calendar to the day of the user's game that many user games ahead, answering the popup Yes.</summary>
        static string SimToDate(int userGamesAhead)
        {
            var target = DataManager.Instance.BallGameDataStore.GetBallGamesWithTeam(Human.Team).Where(g => g.Status == BallGameStatus.Scheduled)
                .Select(g => g.Date.ToDateTime()).Distinct().OrderBy(d => d).ElementAt(userGamesAhead);
            Do("send CurrencyBar OnCalendarButtonClicked", "wait 2");
            Do("send " + UnityEngine.Object.FindObjectsOfType<CalendarCell>().First(c => c.Date == target).name + " OnClick");
            Assert.Contains("Are you sure you want to sim to", Do("send NavButton4 OnClick"));
            return Do("send yesButton OnClick");
        }

        [Fact]
        public void PlayMatch()
        {
            NewCareer();
            string lobby = Do("send NavButton4 OnClick");
            Assert.Contains("titleLabel: REGULAR SEASON", lobby);
            Assert.Contains("gameNumberLabel: GAME 1", lobby);
            Assert.Contains("homeRankLabel: # ", lobby);
            string items = Do("send NavButton3 OnClick");
            Assert.Contains("description: Energy Drink", items);
            Assert.Contains("quantityLabel: x1", items);

            MatchSimulation sim = SimManager.Instance.UserSim;
            IBallGame game = sim.BallGame;
            long coins = State.InGameCurrency;
            string match = Do("send NavButton4 OnClick", "send playButton OnClick", "send SimSpeed OnClick", "send SimSpeed OnClick", "send Effort OnClick");
            Assert.Contains("m_homeTeamNameLabel: " + game.HomeclubTeam.ShortName, match);
            Assert.Equal(2, State.MatchSpeedIndex);
            Assert.Equal(2, State.MatchEffortIndex);
            Assert.True(sim.Simulating);

            Do("send UseItem OnClick");
            Assert.False(sim.IsSimRunning);
            Assert.Equal(1, State.GetNumItemsOwned(0));
            Do("send applyButton OnClick");
            Assert.Equal(0, State.GetNumItemsOwned(0));
            Assert.True(sim.IsSimRunning);

            Assert.True(Until(sim.IsComplete, 400), string.Join("\n", EngineLoop.Errors));
            string final = Do("wait 1");
            Assert.True(final.Contains("m_inningLabel: FINAL"), final + string.Join("\n", EngineLoop.Errors));
            Assert.Contains("continueButton: CONTINUE", final);
            Assert.Contains("line: The ", final);
            Assert.Equal(BallGameStatus.Finished, game.Status);
            Assert.Equal(game.HomeclubScore.ToString(), Label(final, "m_homeRunLabel"));
            Assert.Equal(game.AwayScore.ToString(), Label(final, "homeScoreLabel") == game.HomeclubScore.ToString() ? Label(final, "awayScoreLabel") : "");
            Assert.True(UnityEngine.Object.FindObjectOfType<DepthChart>().m_baseLocators.Count == 4);

            Do("send continueButton OnClick");
            Assert.True(Until(() => !TestGame.Find<PostMatchSummary>("PostMatchSummary").collider.enabled, 60));
            string summary = Do("wait 1");
            Assert.Contains("NavButton4: NEXT\n", summary);
            Assert.Contains("lastGameLabel: LAST GAME", summary);
            Assert.Contains("statNameLabel: AT BATS", summary);
            Assert.False(string.IsNullOrEmpty(Label(summary, "performanceLabel")));
            Assert.Equal(coins + game.CurrencyEarned, State.InGameCurrency);
            Assert.Contains("currentCoinsLabel: (coin)" + State.InGameCurrency, summary);
            Assert.Contains("energy: ", summary);
            Assert.Contains("label: AA", summary);
            Assert.True(File.Exists(DataManager.Instance.gameXmlFile));

            string menu = Do("send NavButton4 OnClick", "wait 3");
            Assert.Contains("[screen MainMenu]", menu);
            Assert.Contains("LAST GAME: YOU " + (UserWon(game) ? "WON" : "LOST"), menu);
            Assert.Equal(BallGameStatus.Finished, DataManager.Instance.BallGameDataStore.GetBallGamesWithTeam(Human.Team).First(g => g.Id == game.Id).Status);
        }
    }
}
