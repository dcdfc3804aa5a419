/*
 * These tests drive a career through the MainMenu UI and the shared singletons CYVERAGameState,
 * SimManager and DataManager. They cover a full season, playoffs and rollover, promotion and
 * relegation popups, the milestones screen and the career stats screen. NewCareer must come first,
 * and PlayGame expects the main menu with the user's game pending, so reward screens are collected
 * before it. Restarts with keepData reload the stores from their files, so objects such as the
 * team are fetched again afterwards. The rules tests run on the Master scene and call the sim, the
 * promoter and the ranking directly, with no UI.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObjectPersistence;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SeasonTests
    {
        /// <summary>
        /// Both are resolved on every access, so after TestGame.Start they reach the new instances.
        /// </summary>
        static CYVERAGameState Gs => CYVERAGameState.Instance;
        static SimManager Sim => SimManager.Instance;
        /// <summary>
        /// A missing object gives null, which the comparison turns into false; Label has no such
        /// guard and throws if the object is missing.
        /// </summary>
        static bool Shown(string name) => Host.Commands.Find(name)?.activeInHierarchy == true;
        static string Label(string name) => Host.Commands.Find(name).GetComponent<UILabel>().text;


        /// <summary>A new career (second baseman of the first franchise) on MainMenu, its first sim done.</summary>
        static void NewCareer()
        {
            TestGame.Start();
            TestGame.NewCareer("00_Team", "04_Position");
            Idle();
        }

        /// <summary>Lets MainMenu's sim run until its "Simulating games..." popup closes.</summary>
        static void Idle()
        {
            // The loop takes at most 60 half-second steps (30 s) while any LabelPopup is active,
            // then runs one more second so the screen behind can settle.
            for (int i = 0; i < 60 && Object.FindObjectsOfType<LabelPopup>().Any(p => p.gameObject.activeInHierarchy); i++) EngineLoop.RunFor(0.5f);
            EngineLoop.RunFor(1f);
        }

        /// <summary>COLLECT REWARD on each Rewards screen shown.</summary>
        static void CollectRewards()
        {
            // Each click waits 3 s so the next queued reward screen can appear, and at most 9
            // screens are taken.
            for (int i = 0; i < 9 && Shown("collectButton"); i++) { TestGame.Do("send collectButton OnClick"); TestGame.Do("wait 3"); }
        }

        /// <summary>PLAY, the user's game played out by its MatchSimulation (no match screen), BACK to MainMenu.</summary>
        static void PlayGame(bool win = false)
        {
            CollectRewards();
            Assert.True(Shown("MainMenu") && UserGamePending);
            // NavButton4 is the PLAY button on MainMenu.
            TestGame.Do("send NavButton4 OnClick");
            var s = Sim.UserSim;
            s.m_bForceUserWin = win;
            // Turning InteractiveSim off lets the match play out on its own; m_bForceUserWin
            // decides the outcome when win is set.
            s.InteractiveSim = false;
            s.StartSimulation();
            // The game gets up to 200 half-second steps, 100 s in all, to finish.
            for (int i = 0; i < 200 && !s.IsComplete(); i++) EngineLoop.RunFor(0.5f);
            TestGame.Do("send NavButton1 OnClick");
            Idle();
        }

        /// <summary>
        /// True only while a user sim exists, has not completed, and its game is one the user takes
        /// part in.
        /// </summary>
        static bool UserGamePending => Sim.UserSim != null && !Sim.UserSim.IsComplete() && SimManager.IsUserGame(Sim.UserSim.BallGame);

        [Fact]
        public void SeasonEndsInPlayoffsRewardsAndTheNextSeason()
        {
            NewCareer();
            // The team is captured here and fetched again after the restart, because the restart
            // replaces the objects.
            ITeam team = Gs.HumanPlayer.Team;
            ((PlayerStat)Gs.HumanPlayer.GetSeasonStat(PlayerStatType.PlayerOfGame, Tier.A_Advanced)).Value = 3;   // three Player-of-the-Game awards: a season MVP
            // Each reward screen's text is paired with the change in MLBucks plus InGameCurrency,
            // so either currency counts.
            var rewards = new List<(string body, long bucks)>();
            string caption = null, text = null;
            int games = 0;
            bool restarted = false;
            // Each pass handles one screen, in this order: a reward, an OK popup, the single
            // mid-playoff restart, playing the user's game, or otherwise waiting. It stops at
            // MainMenu once the season can roll over and an OK popup's caption has been captured.
            for (int i = 0; i < 80 && !(Shown("MainMenu") && Gs.IsReadyToStartNewSeason && caption != null); i++)
            {
                if (Shown("collectButton"))
                {
                    long before = Gs.MLBucks + Gs.InGameCurrency;
                    string body = Label("text");
                    TestGame.Do("send collectButton OnClick"); TestGame.Do("wait 3");
                    rewards.Add((body, Gs.MLBucks + Gs.InGameCurrency - before));
                }
                else if (Shown("okButton")) { caption = Label("caption"); text = Label("text"); TestGame.Do("send okButton OnClick"); }
                else if (!restarted && Sim.IsPlayoffs && Shown("MainMenu") && UserGamePending)
                {
                    // quit mid-playoffs and continue the career: the playoff stores come back from their files
                    var before = DataManager.Instance.SingleAPlayoffStores[team.League].SeriesInPlayOff.Values.Select(x => x.Series + " " + x.topTeam?.Id + " " + x.bottomTeam?.Id + " " + x.GetGames().Count(g => g.Status == BallGameStatus.Finished)).ToList();
                    TestGame.Start(keepData: true);
                    // After the restart the intro screen must be passed before MainMenu runs its
                    // sim.
                    TestGame.Do("send GameIntro OnNextScreenClicked"); Idle();
                    restarted = true;
                    team = Gs.HumanPlayer.Team;
                    Assert.Equal(before, DataManager.Instance.SingleAPlayoffStores[team.League].SeriesInPlayOff.Values.Select(x => x.Series + " " + x.topTeam?.Id + " " + x.bottomTeam?.Id + " " + x.GetGames().Count(g => g.Status == BallGameStatus.Finished)));
                    Assert.True(UserGamePending);
                }
                else if (Shown("MainMenu") && UserGamePending)
                {
                    // a season total on a goal: a playoff game leaves it there and pays no goal again
                    if (Sim.IsPlayoffs) ((PlayerStat)Gs.HumanPlayer.GetSeasonStat(PlayerStatType.GamesPlayed, Tier.A_Advanced)).Value = 20;
                    PlayGame(win: true); games++;
                }
                else TestGame.Do("wait 1");
            }
            Assert.True(restarted);
            // Each best-of-five series needs three wins, so two series add at least 6 forced wins
            // to the 11 regular-season games.
            Assert.True(games >= 11 + 6);   // the regular season and two best-of-five series
            var store = DataManager.Instance.SingleAPlayoffStores[team.League];
            Assert.True(store.PlayoffsAreOver());
            Assert.Same(team, store.Champion());
            Assert.Equal(PlayoffResult.Won, store.GetUserPlayoffResult());
            Assert.Equal("VICTORY!", caption);
            Assert.StartsWith("Your team has won the California League Series!", text);
            // The reward amounts are the currency deltas recorded above: 1, 3 and 10.
            Assert.Contains(("You have advanced from the Division Series! Next you are on to the League Series!", 1L), rewards);
            Assert.Contains(("You have won the League Series!", 3L), rewards);
            // Single enforces that the MVP reward is paid exactly once, even with the restart.
            Assert.Single(rewards, r => r.body.Contains("MVP"));
            Assert.Contains(("You have been awarded the MVP trophy for your season in A_Advanced!", 10L), rewards);
            Assert.Contains(rewards, r => r.body.Contains("Games Played") && r.bucks > 0);
            Assert.DoesNotContain(rewards, r => r.body.Contains("goal of 20 Games Played"));
            // Every tier's playoffs must be over, not just the user's league, before the season
            // can advance.
            Assert.True(DataManager.Instance.PlayoffDataStore.PlayoffsAreOver() && DataManager.Instance.AAAPlayoffStore.PlayoffsAreOver()
                && DataManager.Instance.AAPlayoffStores.Values.Concat(DataManager.Instance.SingleAPlayoffStores.Values).All(s => s.PlayoffsAreOver()));
            Assert.Equal("ADVANCE", Label("NavButton4"));

            // The year is read before advancing so the new schedule can be checked against year +
            // 1.
            int year = Gs.CurrentDate.Year;
            TestGame.Do("send NavButton4 OnClick");
            Assert.Equal("Are you ready to advance to your next season?", Label("text"));
            TestGame.Do("send yesButton OnClick"); Idle();
            Assert.Equal("PLAY", Label("NavButton4"));
            Assert.False(Gs.IsReadyToStartNewSeason);
            // The new season begins at BallGameDate(24, 4, year + 1), and the user's first game
            // falls on that date.
            Assert.Equal(new BallGameDate(24, 4, year + 1).ToString(), Gs.CurrentDate.ToString());
            Assert.True(UserGamePending);
            Assert.Equal(Gs.CurrentDate.ToString(), Sim.UserSim.BallGame.Date.ToString());
            var schedule = DataManager.Instance.BallGameDataStore.GetBallGamesByStatus(BallGameStatus.Scheduled);
            var played = DataManager.Instance.BallGameDataStore.GetBallGamesByStatus(BallGameStatus.Finished);
            // Scheduled and finished games are counted together, since the other games of the
            // first day have already been simmed.
            Assert.Equal(11 * 24, schedule.Count + played.Count);   // the template's season again, its first day's other games simmed
            Assert.All(schedule.Concat(played), g => Assert.Equal(year + 1, g.Date.Year));
            Assert.All(played, g => Assert.Equal(Gs.CurrentDate.ToString(), g.Date.ToString()));
            // The playoff files are removed, so a later restart cannot restore the old bracket.
            Assert.Empty(Directory.GetFiles(Application.persistentDataPath, "*Playoffs*"));
            Assert.Equal(0, Gs.HumanPlayer.GetSeasonStat(PlayerStatType.GamesPlayed).Value);
            Assert.Equal(11, Gs.HumanPlayer.GetStat(PlayerStatType.GamesPlayed).Value);   // playoff games leave the totals alone
            TestGame.Do("send NavButton2 OnClick");   // the milestones' season rows start again
            // Rows are ordered by the integer after the first three characters of their names; the
            // first one is the season games played row.
            var gamesPlayed = Object.FindObjectsOfType<MilestoneRow>().Where(r => r.gameObject.activeInHierarchy).OrderBy(r => int.Parse(r.name.Substring(3))).First();
            Assert.Equal("0/10", gamesPlayed.transform.Find("value").GetComponent<UILabel>().text);
        }

        [Fact]
        public void PromotionAndRelegationMoveThePlayerBetweenTiers()
        {
            NewCareer();
            Assert.Equal("A_Advanced/ASH-Home", UiAssetCache.CachedUniformName);
            // A score of 2 lies above the 1.81 that PromotionThresholdsAndTierLocks shows is
            // enough to promote out of A_Advanced.
            Gs.PromotionScore = 2f;   // a season of strong games
            // After two NavButton1 clicks the transfer popup is showing.
            TestGame.Do("send NavButton1 OnClick"); TestGame.Do("send NavButton1 OnClick");
            Assert.Equal("PROMOTION", Label("header"));
            Assert.Equal("You have been promoted to the Amberlin Ramblers!", Label("text"));
            Assert.Equal("DECLINE", Label("button1"));
            TestGame.Do("send button2 OnClick"); Idle();   // ACCEPT
            ITeam aa = Gs.HumanPlayer.Team;
            Assert.Equal(Tier.AA, aa.TeamTier);
            Assert.Equal("Ramblers", aa.Name);
            Assert.Same(aa, aa.TeamFranchise.Teams[(int)Tier.AA]);
            Assert.Contains(Gs.HumanPlayer, aa.GetPlayers());
            Assert.Equal("AA/ASH-Home", UiAssetCache.CachedUniformName);
            Assert.Equal("tl_0031", UiAssetCache.PlayerTeamLogo.name);
            // After the move, the score is set to the new tier's promotion buffer.
            Assert.Equal(Promoter.Instance.GetPromotionBuffer(), Gs.PromotionScore, 3);
            Assert.True(UserGamePending);
            Assert.True(Sim.UserSim.BallGame.HomeclubTeam == aa || Sim.UserSim.BallGame.VisitorTeam == aa);

            PlayGame(); CollectRewards(); Idle();   // a day passes before the next transfer check (a milestone reward shown first holds the day's sim)
            // In AA a score of 1 gives direction -1 (see PromotionThresholdsAndTierLocks), so this
            // offer is a relegation.
            Gs.PromotionScore = 1f;      // a slump
            TestGame.Do("send NavButton1 OnClick"); TestGame.Do("send NavButton1 OnClick");
            Assert.Equal("RELEGATION", Label("header"));
            Assert.Equal("You have been relegated to the Mossbank Sparrows.", Label("text"));
            Assert.Equal("RENEGOTIATE", Label("button2"));
            Assert.Equal(Tier.A_Advanced, Gs.HumanPlayer.Team.TeamTier);
            long bucks = Gs.MLBucks;
            TestGame.Do("send button2 OnClick");
            // Renegotiating costs 5 bucks; paying keeps the player in AA and takes exactly 5 from
            // MLBucks.
            Assert.Equal("(buck)5", Label("costLabel"));
            TestGame.Do("send yesButton OnClick"); Idle();   // pays the agent: stays in AA
            Assert.Equal(bucks - 5, Gs.MLBucks);
            Assert.Equal(Tier.AA, Gs.HumanPlayer.Team.TeamTier);
            Assert.Equal("AA/ASH-Home", UiAssetCache.CachedUniformName);

            PlayGame(); CollectRewards(); Idle();
            // With 4 bucks the cost of 5 cannot be paid, so the LOW FUNDS dialog appears.
            // Declining it and pressing OKAY accepts the relegation, leaves the money untouched
            // and restores the A_Advanced uniform and logo.
            Gs.PromotionScore = 1f; Gs.MLBucks = 4;
            TestGame.Do("send NavButton1 OnClick"); TestGame.Do("send NavButton1 OnClick");
            TestGame.Do("send button2 OnClick");
            Assert.Equal("LOW FUNDS", Label("titleLabel"));
            TestGame.Do("send noButton OnClick");
            TestGame.Do("send button1 OnClick"); Idle();    // OKAY
            Assert.Equal(4, Gs.MLBucks);
            Assert.Equal(Tier.A_Advanced, Gs.HumanPlayer.Team.TeamTier);
            Assert.Equal("A_Advanced/ASH-Home", UiAssetCache.CachedUniformName);
            Assert.Equal("tl_0001", UiAssetCache.PlayerTeamLogo.name);
        }

        [Fact]
        public void MilestonesScreenShowsProgressAndRewards()
        {
            NewCareer();
            PlayGame(); PlayGame();
            Assert.Equal(2, Gs.HumanPlayer.GetStat(PlayerStatType.GamesPlayed).Value);
            TestGame.Do("send NavButton2 OnClick");
            var rows = Object.FindObjectsOfType<MilestoneRow>().Where(r => r.gameObject.activeInHierarchy).OrderBy(r => int.Parse(r.name.Substring(3))).ToList();
            Assert.Equal(20, rows.Count);   // ten stats for a second baseman, season and career
            string Row(int i, string label) => rows[i].transform.Find(label).GetComponent<UILabel>().text;
            Assert.Equal("GAMES PLAYED [66A1E2]", Row(0, "name"));
            Assert.Equal("2/10", Row(0, "value"));
            // A season row pays coins and the matching career row pays bucks; both goals are 10
            // games.
            Assert.Equal("(coin)25", Row(0, "reward"));
            Assert.Equal("CAREER GAMES PLAYED [66A1E2]", Row(1, "name"));
            Assert.Equal("2/10", Row(1, "value"));
            Assert.Equal("(buck)2", Row(1, "reward"));
            int hits = (int)Gs.HumanPlayer.GetStat(PlayerStatType.Hits).Value;
            Assert.Equal("CAREER HITS [66A1E2]", Row(13, "name"));
            Assert.Equal(hits + "/10", Row(13, "value"));
            // The progress slider is value over goal, so with hits h and goal 10 it is h / 10.
            Assert.Equal(hits / 10f, rows[13].transform.Find("progress").GetComponent<UISlider>().sliderValue, 3);
            TestGame.Do("send NavButton1 OnClick");
            Assert.True(Shown("MainMenu"));
        }

        [Fact]
        public void CareerScreenShowsSeasonAndCareerRowsWithRanks()
        {
            NewCareer();
            PlayGame(); PlayGame();
            TestGame.Do("send NavButton1 OnClick");
            Assert.True(Shown("Career"));
            var rows = Object.FindObjectsOfType<StatRow>().Where(r => r.gameObject.activeInHierarchy).ToDictionary(r => r.StatLabel);
            // AtBats and GamesPlayed have no row, so the set of shown stats is the position's list
            // minus those two, compared in sorted order.
            var listed = Career.DisplayStatsForPos[2].Except(new[] { PlayerStatType.AtBats, PlayerStatType.GamesPlayed });   // a row for each ranked stat of a fielder
            Assert.Equal(listed.OrderBy(t => t), rows.Values.Select(r => r.Type).OrderBy(t => t));
            IPlayer p = Gs.HumanPlayer;
            StatRow hits = rows["HITS"];
            Assert.Equal(p.GetSeasonStat(PlayerStatType.Hits).DisplayValue, hits.YearLabel);
            Assert.Equal(p.GetStat(PlayerStatType.Hits).DisplayValue, hits.CareerLabel);
            int players = DataManager.Instance.PlayerDataStore.GetPlayersByTier(Tier.A_Advanced).Count();
            // Both rank labels must equal what StatRanking returns for the same arguments. The
            // call with true gives the year rank, and the other gives the career rank.
            Assert.Equal(DataManager.Instance.StatRanking.GetPlayerRanking(p, PlayerStatType.Hits, 2, players, true).ToString(), hits.YearRankLabel);
            Assert.Equal(DataManager.Instance.StatRanking.GetPlayerRanking(p, PlayerStatType.Hits, 2, players).ToString(), hits.CareerRankLabel);
            // The header label holds a line break, which is replaced so the text compares as one
            // line.
            Assert.Equal("YEAR " + Gs.CurrentDate.Year + " / RANK", Label("2tabYearRank").Replace("\n", " / "));
            TestGame.Do("send 2tabYearRank OnClick");
            // After the year-rank tab is clicked, the row whose name starts with 00_ must hold the
            // lowest rank, with --- counted as 0.
            int Rank(StatRow r) => r.YearRankLabel == "---" ? 0 : int.Parse(r.YearRankLabel);   // an unranked row sorts first
            Assert.Equal(rows.Values.Min(Rank), Rank(rows.Values.Single(r => r.name.StartsWith("00_"))));
        }

        // ---- rules ----

        static List<(int stage, ITeam top, ITeam bottom, ITeam winner)> Bracket(IEnumerable<(int, ITeam, ITeam, ITeam)> series) => series.ToList();

        /// <summary>Every series is played out, a loser never plays a later stage, the last stage's winner is the champion.</summary>
        static void AssertPlayedOut(List<(int stage, ITeam top, ITeam bottom, ITeam winner)> series, ITeam champion)
        {
            // Every series needs a winner that is one of its two teams. Otherwise the loser
            // computed below would be meaningless.
            Assert.All(series, x => Assert.True(x.winner != null && (x.winner == x.top || x.winner == x.bottom)));
            foreach (var x in series)
            {
                ITeam loser = x.winner == x.top ? x.bottom : x.top;
                // A team that lost at one stage must not appear in any series at a higher stage.
                Assert.DoesNotContain(series, y => y.stage > x.stage && (y.top == loser || y.bottom == loser));
            }
            // The champion is the winner of a series at the highest stage; with one final, that is
            // the final.
            Assert.Same(series.OrderBy(x => x.stage).Last().winner, champion);
        }

        /// <summary>Each group's team with the most wins made the bracket (a tie may seat either).</summary>
        static void AssertLeadersQualify(IEnumerable<IGrouping<string, ITeam>> groups, IEnumerable<ITeam> qualified)
        {
            foreach (var g in groups)
            {
                float best = g.Max(t => t.GetStat(TeamStatType.Wins).Value);
                // Every team that ties the group's best win total is accepted, so a tie can seat
                // either team.
                Assert.Contains(qualified, t => g.Contains(t) && t.GetStat(TeamStatType.Wins).Value == best);
            }
        }

        [Fact]
        public void PlayoffsSeedAdvanceAndSurviveARestartInEveryTier()
        {
            TestGame.Start("Master");
            Sim.m_forceWinUserQuickSims = true;
            ITeam human = Gs.HumanPlayer.Team;   // the default career plays for a top-tier team
            Assert.Equal(Tier.CYVERA, human.TeamTier);
            // Every scheduled game is quick-simmed, and the date is then set to the last finished
            // game. This puts the sim at the very end of the regular season.
            foreach (IBallGame g in DataManager.Instance.BallGameDataStore.GetBallGamesByStatus(BallGameStatus.Scheduled)) new QuickSimulation(g).Simulate();
            BallGameDate last = DataManager.Instance.BallGameDataStore.GetBallGamesByStatus(BallGameStatus.Finished).Select(g => g.Date).OrderBy(d => d.ToInt()).Last();
            Gs.CurrentDate = new BallGameDate(last);
            BallGameDate first = Sim.GetDateForNextUserGame();   // builds every tier's playoffs and plays to the user's first playoff game
            Sim.SaveState();                                      // as the sim to that date does
            Assert.True(first.GreaterThan(last));
            // The snapshot uses the same series description as the season test, so after the
            // restart both the bracket and the games played must come back unchanged.
            var topBefore = DataManager.Instance.PlayoffDataStore.SeriesInPlayOff.Values.Select(x => x.Series + " " + x.topTeam?.Id + " " + x.bottomTeam?.Id + " " + x.GetGames().Count(g => g.Status == BallGameStatus.Finished)).ToList();

            TestGame.Start("Master", keepData: true);           // a restart mid-playoffs
            Assert.Equal(topBefore, DataManager.Instance.PlayoffDataStore.SeriesInPlayOff.Values.Select(x => x.Series + " " + x.topTeam?.Id + " " + x.bottomTeam?.Id + " " + x.GetGames().Count(g => g.Status == BallGameStatus.Finished)));
            Assert.Equal(first.ToString(), Gs.CurrentDate.ToString());
            human = Gs.HumanPlayer.Team;
            Sim.m_forceWinUserQuickSims = true;
            // With a large skip count the user's own playoff games are also simmed. The call then
            // runs through to the end of the season.
            Gs.GamesLeftToSkip = 99;                              // the user's playoff games are simmed too
            Sim.GetDateForNextUserGame();
            Assert.True(Gs.IsReadyToStartNewSeason);

            var teams = DataManager.Instance.TeamDataStore.GetTeams().ToList();
            var top = DataManager.Instance.PlayoffDataStore;
            var topSeries = Bracket(top.SeriesInPlayOff.Values.Select(x => ((int)x.Stage, x.topTeam, x.bottomTeam, x.Winner)));
            // Each series eliminates one team, so 10 teams need 9 series to leave one champion; in
            // the same way, 8 teams take 7 series and 4 take 3.
            Assert.Equal(9, topSeries.Count);
            var topTeams = topSeries.SelectMany(x => new[] { x.top, x.bottom }).Distinct().ToList();
            Assert.Equal(10, topTeams.Count);   // per league three division winners and two wildcards
            // Top-tier teams are grouped by league plus the division of their franchise's main
            // team, while AAA teams are grouped by their own league and division.
            AssertLeadersQualify(teams.Where(t => t.TeamTier == Tier.CYVERA).GroupBy(t => t.TeamFranchise.League + t.TeamFranchise.MainTeam.Division), topTeams);
            AssertPlayedOut(topSeries, top.Champion());
            Assert.Same(human, top.Champion());
            Assert.Equal(PlayoffResult.Won, top.GetUserPlayoffResult());

            var aaa = DataManager.Instance.AAAPlayoffStore;
            var aaaSeries = Bracket(aaa.SeriesInPlayOff.Values.Select(x => ((int)x.Stage, x.topTeam, x.bottomTeam, x.Winner)));
            Assert.Equal(7, aaaSeries.Count);
            var aaaTeams = aaaSeries.SelectMany(x => new[] { x.top, x.bottom }).Distinct().ToList();
            Assert.Equal(8, aaaTeams.Count);
            Assert.All(aaaTeams, t => Assert.Equal(Tier.AAA, t.TeamTier));
            AssertLeadersQualify(teams.Where(t => t.TeamTier == Tier.AAA).GroupBy(t => t.League + t.Division), aaaTeams);
            AssertPlayedOut(aaaSeries, aaa.Champion());
            // The user plays in the top tier, so every lower-tier store reports Missed.
            Assert.Equal(PlayoffResult.Missed, aaa.GetUserPlayoffResult());

            foreach (var (tier, stores) in new[] { (Tier.AA, DataManager.Instance.AAPlayoffStores), (Tier.A_Advanced, DataManager.Instance.SingleAPlayoffStores) })
            {
                // There is exactly one playoff store for each league in the tier.
                Assert.Equal(teams.Where(t => t.TeamTier == tier).Select(t => t.League).Distinct().OrderBy(l => l), stores.Keys.OrderBy(l => l));
                foreach (var (league, store) in stores.Select(kv => (kv.Key, kv.Value)))
                {
                    var series = Bracket(store.SeriesInPlayOff.Values.Select(x => ((int)x.Stage, x.topTeam, x.bottomTeam, x.Winner)));
                    Assert.Equal(3, series.Count);
                    var qualified = series.Where(x => x.stage == (int)LowerTierStage.Division).SelectMany(x => new[] { x.top, x.bottom }).ToList();
                    Assert.Equal(4, qualified.Distinct().Count());
                    foreach (var div in teams.Where(t => t.TeamTier == tier && t.League == league).GroupBy(t => t.Division))
                        Assert.Equal(2, qualified.Count(div.Contains));   // the first-half and the second-half leader of each division
                    AssertPlayedOut(series, store.Champion());
                    Assert.Equal(PlayoffResult.Missed, store.GetUserPlayoffResult());
                }
            }
        }

        [Fact]
        public void PromotionThresholdsAndTierLocks()
        {
            TestGame.Start("Master");
            IPlayer p = Gs.HumanPlayer;
            // The month tallies are zeroed before the tier is set so that only PromotionScore
            // decides the results below.
            Gs.CYVERAMonthTally = 0; Gs.SubCYVERAMonthTally = 0;
            Gs.ChangeTier(Tier.A_Advanced);
            var promoter = DataManager.Instance.Promoter;
            Assert.Same(Promoter.Instance, promoter);
            // From A_Advanced, scores up to 1.8 stay, 1.81 to 8 select AA, 8.01 selects AAA and
            // 20.01 selects CYVERA.
            foreach (var (score, tier) in new[] { (0f, Tier.A_Advanced), (1.8f, Tier.A_Advanced), (1.81f, Tier.AA), (8f, Tier.AA), (8.01f, Tier.AAA), (20.01f, Tier.CYVERA) })
            {
                Gs.PromotionScore = score;
                Assert.Equal(tier, promoter.SelectTier(p));
            }
            Gs.PromotionScore = 2f;
            // The direction is 1 for up, 0 for stay and -1 for down, with the target tier returned
            // through the out parameter.
            Assert.Equal(1, promoter.GetTransferDirection(p, out Tier to));
            Assert.Equal(Tier.AA, to);
            Gs.ChangeTier(Tier.AA);
            Assert.Equal(0, promoter.GetTransferDirection(p, out to));
            // The AA band 1.8..8 is 6.2 wide, and 10 % of it is 0.62. That makes the buffers 2.42
            // and 7.38, and a score of 2 falls between them, so the direction is 0.
            Assert.Equal(1.8f + 0.62f, promoter.GetPromotionBuffer(), 3);   // 10 % into the AA band 1.8..8
            Assert.Equal(8f - 0.62f, promoter.GetDemotionBuffer(), 3);
            Gs.PromotionScore = 1f;
            Assert.Equal(-1, promoter.GetTransferDirection(p, out to));

            Gs.ChangeTier(Tier.A_Advanced);   // the contract clause item: no demotion below AA this season
            Gs.AddItem(DataManager.Instance.ItemStore.GetItemById(8));
            // Using item 8 lifts the player to AA at once, and SelectTier returns AA for them.
            Gs.UseItem(Gs.GetItemById(8));
            Assert.Equal(Tier.AA, p.Team.TeamTier);
            Assert.Equal(Tier.AA, promoter.SelectTier(p));
            Sim.IsPlayoffs = true;            // the season ends after the playoffs
            // With IsPlayoffs set, PrepareForNewSeason treats the season as ended. It removes item
            // 8 and returns the player to A_Advanced.
            Sim.PrepareForNewSeason();
            Assert.DoesNotContain(Gs.ItemsPurchased, i => i.Id == 8);
            Assert.Equal(Tier.A_Advanced, p.Team.TeamTier);
        }

        [Fact]
        public void RankingsUseGamesPlayedAndTheYearRankTheSeasonStat()
        {
            TestGame.Start("Master");
            IPlayer p = Gs.HumanPlayer;
            var ranking = DataManager.Instance.StatRanking;
            ((PlayerStat)p.GetStat(PlayerStatType.Hits)).Value = 60;        // career hits from past seasons
            ((PlayerStat)p.GetSeasonStat(PlayerStatType.Hits)).Value = 2;   // a poor start this year
            // The year rank reads the season's 2 hits rather than the career 60, so it gives a
            // larger rank number. With the same hits, 60 games played also rank larger than 1.
            Assert.True(ranking.GetPlayerRanking(p, PlayerStatType.Hits, 10, 300, true) > ranking.GetPlayerRanking(p, PlayerStatType.Hits, 10, 300));
            Assert.True(ranking.GetPlayerRanking(p, PlayerStatType.Hits, 60, 300) > ranking.GetPlayerRanking(p, PlayerStatType.Hits, 1, 300));
        }
    }
}
