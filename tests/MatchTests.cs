// Match, season days, calendar and standings, played from a new career through the host's screens.
using System;
using System.Linq;
using ObjectPersistence;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Plays a season through the host. NewCareer leaves a left fielder on the main menu with the
    /// user's game ready; the tests then play a match by hand, sim ahead with SIM TO DATE from the
    /// calendar, and check calendar cells, standings and the rules of headless computer games. The
    /// helpers build on each other: Do sends several commands and keeps the last printout, Go also
    /// clicks through any Rewards screens, and Until runs engine frames in quarter-second steps
    /// until a condition holds or a time limit passes. A sim to date goes calendar, cell, SIM TO
    /// DATE, Yes, then answers each pause popup until SimManager goes Inactive and the post-match
    /// summary's collider turns off. Results are checked against the data store: game status,
    /// scores, team wins and losses, and player run stats.
    /// </summary>
    public class MatchTests
    {
        /// <summary>
        /// ToList forces every command to run in order; only the printout of the last one is
        /// returned.
        /// </summary>
        static string Do(params string[] lines) => lines.Select(TestGame.Do).ToList().Last();
        static CYVERAGameState State => CYVERAGameState.Instance;
        static IPlayer Human => State.HumanPlayer;

        /// <summary>A new career (left fielder of the first franchise, or of TEAM), on the main menu with today's game ready.</summary>
        static void NewCareer(string team = "00_Team")
        {
            TestGame.Start();
            TestGame.NewCareer(team, "07_Position");
            // Waits up to 10 seconds for SimManager to create the user's sim; if it never does,
            // the failure message is a print of the screens.
            Assert.True(Until(() => SimManager.Instance.UserSim != null, 10), Do("print"));
            Do("wait 1.5");
        }

        /// <summary>Runs frames until done, in steps of a quarter second (the fastest sim speed waits 0.23 s between plays).</summary>
        static bool Until(Func<bool> done, float seconds)
        {
            // The frame time is swapped to 0.25 s for the run and restored in finally even if
            // RunUntil throws, so later waits use the normal step.
            float step = EngineLoop.FrameTime;
            EngineLoop.FrameTime = 0.25f;
            try { return EngineLoop.RunUntil(done, seconds); }
            finally { EngineLoop.FrameTime = step; }
        }

        /// <summary>
        /// Returns the text after "name: " on the first trimmed line that starts with it, for
        /// example "4" from "homeScoreLabel: 4". It throws when no such line exists.
        /// </summary>
        static string Label(string printout, string name) => printout.Split('\n').Select(l => l.Trim()).First(l => l.StartsWith(name + ": ")).Substring(name.Length + 2);

        /// <summary>
        /// The user won when "user is home" and "home scored more" agree. For example, with the
        /// user away and a 3 to 5 score, both are false, so the result is true.
        /// </summary>
        static bool UserWon(IBallGame g) => (g.HomeclubTeam == Human.Team) == (g.HomeclubScore > g.AwayScore);

        /// <summary>Runs the command, then collects any milestone rewards shown on the way.</summary>
        static string Go(params string[] lines)
        {
            string shown = Do(lines);
            // Collects at most five Rewards screens, each followed by a two-second wait, so the
            // loop ends even if the screen keeps coming back.
            for (int i = 0; i < 5 && shown.Contains("[screen Rewards]"); i++) shown = Do("send collectButton OnClick", "wait 2");
            return shown;
        }

        /// <summary>
        /// Dates of the user team's scheduled games, one per day and sorted, so ahead 0 is the next
        /// such day and 1 the one after. ElementAt throws when fewer days remain.
        /// </summary>
        static DateTime UserGameDay(int ahead) => DataManager.Instance.BallGameDataStore.GetBallGamesWithTeam(Human.Team)
            .Where(g => g.Status == BallGameStatus.Scheduled).Select(g => g.Date.ToDateTime()).Distinct().OrderBy(d => d).ElementAt(ahead);

        /// <summary>On the calendar, picks the day of the user's game that many games ahead and taps SIM TO DATE; returns the Yes/No popup.</summary>
        static string AskSimTo(int userGamesAhead)
        {
            DateTime target = UserGameDay(userGamesAhead);
            // The calendar cell for that date; if it is missing, the message gives the target, the
            // current date and the printout.
            CalendarCell cell = UnityEngine.Object.FindObjectsOfType<CalendarCell>().FirstOrDefault(c => c.Date == target);
            Assert.True(cell != null, target + " " + State.CurrentDate + Do("print"));
            // Taps the cell, then SIM TO DATE, and returns the printout with the confirmation
            // popup.
            return Do("send " + cell.name + " OnClick", "send NavButton4 OnClick");
        }

        /// <summary>The pause popup once the sim to date stops on one, or null when the sim ran to its end.</summary>
        static string Paused()
        {
            // Waits up to 60 seconds for either Paused or Inactive. When paused, a half-second
            // wait lets the popup show and its printout is returned; otherwise null.
            Assert.True(Until(() => SimManager.Instance.SimToDateState == SimManager.eSimToDateState.Paused || SimManager.Instance.SimToDateState == SimManager.eSimToDateState.Inactive, 60));
            return SimManager.Instance.SimToDateState == SimManager.eSimToDateState.Paused ? Do("wait 0.5") : null;
        }

        /// <summary>From the main menu: calendar, SIM TO DATE that many user games ahead, Yes, No to every pause, on to the summary.</summary>
        static void SimAhead(int userGamesAhead)
        {
            Go("send CurrencyBar OnCalendarButtonClicked", "wait 2");
            Assert.Contains("Are you sure you want to sim to", AskSimTo(userGamesAhead));
            Do("send yesButton OnClick");
            while (Paused() != null) Do("send noButton OnClick");
            // The summary is taken as ready once its collider has been disabled.
            Assert.True(Until(() => !TestGame.Find<PostMatchSummary>("PostMatchSummary").collider.enabled, 60));
        }

        [Fact]
        public void PlayMatch()
        {
            NewCareer();
            // From the menu, the fourth nav button opens the lobby of the first regular-season
            // game.
            string lobby = Do("send NavButton4 OnClick");
            Assert.Contains("titleLabel: REGULAR SEASON", lobby);
            Assert.Contains("gameNumberLabel: GAME 1", lobby);
            Assert.Contains("homeRankLabel: # ", lobby);
            int errors = EngineLoop.Errors.Count;
            Do("send CurrencyBar OnHelpClicked");   // help in the lobby shows its tutorial and closes
            Assert.Equal(errors, EngineLoop.Errors.Count);
            // The lobby's item list holds one energy drink.
            string items = Do("send NavButton3 OnClick");
            Assert.Contains("description: Energy Drink", items);
            Assert.Contains("quantityLabel: x1", items);

            MatchSimulation sim = SimManager.Instance.UserSim;
            sim.m_bDisableMiniGames = true; // hands-off: the player sims the game without its micro games
            IBallGame game = sim.BallGame;
            long coins = State.InGameCurrency;
            Assert.Contains("playButton: PLAY BALL", Do("send NavButton4 OnClick", "send MatchScreen OnHelpClicked", "wait 1"));   // help before the match leaves PLAY BALL
            // PLAY BALL starts the match; the asserts expect both speed and effort indices at 2
            // after two speed taps and one effort tap.
            string match = Do("send playButton OnClick", "send SimSpeed OnClick", "send SimSpeed OnClick", "send Effort OnClick");
            Assert.Contains("m_homeTeamNameLabel: " + game.HomeclubTeam.ShortName, match);
            Assert.Equal(2, State.MatchSpeedIndex);
            Assert.Equal(2, State.MatchEffortIndex);
            Assert.True(sim.Simulating);

            // Using an item pauses the sim, and the item is not consumed until apply, which also
            // resumes the sim.
            Do("send UseItem OnClick");
            Assert.False(sim.IsSimRunning);
            Assert.Equal(1, State.GetNumItemsOwned(0));
            Do("send applyButton OnClick");
            Assert.Equal(0, State.GetNumItemsOwned(0));
            Assert.True(sim.IsSimRunning);

            DepthChart bases = UnityEngine.Object.FindObjectOfType<DepthChart>();
            // Waits up to 200 seconds for a runner marker to appear on the base diagram.
            Assert.True(Until(() => bases.ActivePlayerMarkers.Count > 0, 200));     // a runner on the diagram
            var balls = new System.Collections.Generic.HashSet<BallLocation?>();
            // Every frame records the current ball location until the match completes; on timeout,
            // the message gives the active state name and the logged errors.
            Assert.True(Until(() => { balls.Add(sim.BatAction.CurrentBallLocation); return sim.IsComplete(); }, 400), sim.GetComponent<PlayMakerFSM>().ActiveStateName + string.Join("\n", EngineLoop.Errors));
            Assert.True(balls.Any(b => b.ToString().Contains("Left")) && balls.Any(b => b.ToString().Contains("Right")), string.Join(" ", balls));   // the weight tables spread the balls in play
            string final = Do("wait 1");
            Assert.Contains("m_inningLabel: FINAL", final);
            Assert.Contains("continueButton: CONTINUE", final);
            Assert.Contains("line: The ", final);
            Assert.Equal(BallGameStatus.Finished, game.Status);
            // Both scoreboards, the header and the line score, must show the game record's scores.
            Assert.Equal((game.HomeclubScore.ToString(), game.AwayScore.ToString()), (Label(final, "homeScoreLabel"), Label(final, "awayScoreLabel")));
            Assert.Equal((game.HomeclubScore.ToString(), game.AwayScore.ToString()), (Label(final, "m_homeRunLabel"), Label(final, "m_awayRunLabel")));
            // Sums one side's per-inning labels; the prefix "m_" + side + "InningLabels: " is
            // side.Length + 16 characters long, so "m_homeInningLabels: 2" yields 2.
            int Innings(string side) => final.Split('\n').Where(l => l.Trim().StartsWith("m_" + side + "InningLabels: ")).Sum(l => int.Parse(l.Trim().Substring(side.Length + 16)));
            // The inning sums are only compared when the match ended with CurrentInning below 9.
            if (sim.Match.CurrentInning < 9) Assert.Equal((game.HomeclubScore, game.AwayScore), (Innings("home"), Innings("away")));

            // The base diagram: with runners on 1st and 2nd, the one on 2nd scores outright, the one on 1st takes 3rd and the batter 2nd.
            SimTeam away = sim.Match.AwayTeam;
            // Three of the visitors' lineup stand in as the runner on second, the runner on first
            // and the batter.
            SimPlayer runner = away.Lineup[0], next = away.Lineup[1], batter = away.Lineup[2];
            bases.Reset();
            bases.ProcessPlayData(new PlayByPlayDataRunAttempt("", away, runner, 0, 2));
            bases.ProcessPlayData(new PlayByPlayDataRunAttempt("", away, next, 0, 1));
            // The marker on first is kept so the check below can confirm that the same object
            // moved to third rather than being replaced by a new one.
            MatchPlayerMarker onFirst = bases.GetPlayerOnBase(1);
            // Setting StartingBase makes the safe-at-home play start from second.
            runner.StartingBase = 2;
            bases.ProcessPlayData(new PlayByPlayDataRunAttemptSafeAtHome("", away, runner));
            bases.ProcessPlayData(new PlayByPlayDataRunAttempt("", away, next, 1, 3));
            bases.ProcessPlayData(new PlayByPlayDataRunAttempt("", away, batter, 0, 2));
            Assert.Same(onFirst, bases.GetPlayerOnBase(3));

            Do("send continueButton OnClick");
            // Waits up to 60 seconds for the summary to become ready after CONTINUE.
            Assert.True(Until(() => !TestGame.Find<PostMatchSummary>("PostMatchSummary").collider.enabled, 60));
            string summary = Do("wait 1");
            Assert.Contains("NavButton4: NEXT\n", summary);
            Assert.Contains("lastGameLabel: LAST GAME", summary);
            Assert.Contains("statNameLabel: AT BATS", summary);
            Assert.False(string.IsNullOrEmpty(Label(summary, "performanceLabel")));
            // Coins rise by exactly the game's CurrencyEarned, and the summary shows the new
            // total.
            Assert.Equal(coins + game.CurrencyEarned, State.InGameCurrency);
            Assert.Contains("currentCoinsLabel: (coin)" + State.InGameCurrency, summary);
            Assert.Contains("energy: ", summary);
            Assert.Contains("label: AA", summary);

            string menu = Go("send NavButton4 OnClick", "wait 10");   // the ticker's items come in one by one
            Assert.Contains("[screen MainMenu]", menu);
            // The ticker's last-game line must agree with UserWon for the finished game.
            Assert.Contains("LAST GAME: YOU " + (UserWon(game) ? "WON" : "LOST"), menu);

            long saved = State.InGameCurrency;
            // After a restart over the saved data, the game is still Finished and the coin total
            // unchanged.
            TestGame.Start(keepData: true);
            Assert.Equal(BallGameStatus.Finished, DataManager.Instance.BallGameDataStore.GetBallGamesWithTeam(Human.Team).First(g => g.Id == game.Id).Status);
            Assert.Equal(saved, State.InGameCurrency);
        }

        [Fact]
        public void SimDays()
        {
            NewCareer();
            Equipment cap = Human.EquipmentList[0];
            // Wearing the first item down to a tenth of its durability makes the sim pause with
            // the equipment warning.
            cap.Durability.currentAmount = cap.Durability.initialAmount / 10;
            IBallGame today = SimManager.Instance.UserSim.BallGame;
            var start = State.CurrentDate.ToDateTime();
            Go("send CurrencyBar OnCalendarButtonClicked", "wait 2");
            AskSimTo(3);
            Do("send yesButton OnClick");
            Assert.Contains("likely to be demoted", Paused());      // no promotion score yet
            Do("send noButton OnClick");
            Assert.Contains("equipment that will soon run out", Paused());
            Do("send noButton OnClick");
            // Null means the sim ran to its end without another pause.
            Assert.Null(Paused());
            string summary = Do("wait 2");
            Assert.Contains("lastGameLabel: SIMMED GAMES", summary);
            // Three user games were simmed, and today's game is among them.
            Assert.Equal(3, SimManager.Instance.UserGamesSimmed);
            Assert.Contains(today, SimManager.Instance.SimToDateGames);
            Assert.All(SimManager.Instance.SimToDateGames, g => Assert.Equal(BallGameStatus.Finished, g.Status));
            // Every game before the new current date is finished, and so is every computer game on
            // it; the user's game on that day is not.
            Assert.All(DataManager.Instance.BallGameDataStore.GetBallGames().Where(g => g.Date.ToDateTime() < State.CurrentDate.ToDateTime() || g.Date.ToDateTime() == State.CurrentDate.ToDateTime() && !SimManager.IsUserGame(g)),
                g => Assert.Equal(BallGameStatus.Finished, g.Status));
            Assert.NotEqual(BallGameStatus.Finished, SimManager.Instance.UserSim.BallGame.Status);
            Assert.True(State.CurrentDate.ToDateTime() > start);

            // close to promotion: Yes stops the sim on the next game day
            Go("send NavButton4 OnClick", "wait 3");
            // A promotion score at 95% of the minimum for league index 1 triggers the promotion
            // warning.
            State.PromotionScore = 0.95f * Promoter.PromotionLeagueMinScore[1];
            var before = State.CurrentDate.ToDateTime();
            Go("send CurrencyBar OnCalendarButtonClicked", "wait 2");
            AskSimTo(3);
            Do("send yesButton OnClick");
            Assert.Contains("likely to be promoted", Paused());
            // Yes on this pause ends the sim, after one user game and a single day, with
            // PromotionUpcoming as the cancel reason.
            Do("send yesButton OnClick");
            Assert.Null(Paused());
            Assert.Equal(1, SimManager.Instance.UserGamesSimmed);
            Assert.Equal(SimManager.eSimToDateCancelReason.PromotionUpcoming, SimManager.Instance.SimToDateCancelReason);
            Assert.Equal(before.AddDays(1), State.CurrentDate.ToDateTime());
        }

        [Fact]
        public void Calendar()
        {
            NewCareer("05_Team");   // a team whose games are not listed first on their days
            string month = Go("send CurrencyBar OnCalendarButtonClicked", "wait 2");
            Assert.Contains("monthName: APRIL", month);
            Assert.Contains("NavButton2: STANDINGS", month);
            Assert.Contains("vs: ", month);                         // today's computer games are already final
            // Replacing "away: " with "home: " lets one Contains find the user team on either side
            // of a cell.
            Assert.Contains("home: " + Human.Team.Location.ToUpper() + " " + Human.Team.Name.ToUpper(), month.Replace("away: ", "home: "));

            var date = State.CurrentDate.ToDateTime();
            DateTime target = UserGameDay(2);
            // The popup names April and the target day, so this test relies on the target being in
            // April.
            Assert.Contains("Are you sure you want to sim to April " + target.Day, AskSimTo(2));
            Do("send noButton OnClick");
            // Answering No leaves the date unchanged.
            Assert.Equal(date, State.CurrentDate.ToDateTime());
            // SIM TO DATE again on the still-selected cell, then Yes.
            Do("send NavButton4 OnClick", "send yesButton OnClick");
            while (Paused() != null) Do("send noButton OnClick");
            Assert.True(Until(() => !TestGame.Find<PostMatchSummary>("PostMatchSummary").collider.enabled, 60));
            string summary = Do("wait 1");
            Assert.Contains("lastGameLabel: SIMMED GAMES", summary);
            Assert.Contains("statNameLabel: GAMES", summary);
            // The sim ends on the target day itself.
            Assert.Equal(target, State.CurrentDate.ToDateTime());

            IBallGame first = SimManager.Instance.SimToDateGames[0];
            Go("send NavButton4 OnClick", "wait 3");
            month = Go("send CurrencyBar OnCalendarButtonClicked", "wait 2");
            // The score from the user's side, with "them" as the total minus "us"; for example,
            // away user, home 2, away 5 gives us 5, them 2, shown as "W 5-2".
            int us = first.HomeclubTeam == Human.Team ? first.HomeclubScore : first.AwayScore, them = first.HomeclubScore + first.AwayScore - us;
            Assert.Contains("result: " + (us > them ? "W " : "L ") + us + "-" + them, month);
            string day = Do("send " + UnityEngine.Object.FindObjectsOfType<CalendarCell>().First(c => c.Date == first.Date.ToDateTime()).name + " OnClick");
            // A day cell shows the away score before the home score.
            Assert.Contains("vs: " + first.AwayScore + " - " + first.HomeclubScore, day);
            // SIM TO DATE is disabled on a day already played.
            Assert.Contains("NavButton4: SIM TO DATE (disabled)", day);
            Assert.Contains("[screen Standings]", Do("send NavButton2 OnClick", "wait 2"));
        }

        [Fact]
        public void Standings()
        {
            NewCareer();
            SimAhead(3);
            Go("send NavButton4 OnClick", "wait 3");
            Go("send CurrencyBar OnCalendarButtonClicked", "wait 2");
            Do("send NavButton2 OnClick");
            // Waits for the table to hold 12 rows under its "list" parent before reading it.
            Assert.True(Until(() => UnityEngine.Object.FindObjectsOfType<TeamStatRow>().Count(r => r.transform.parent.name == "list") == 12, 10));
            string table = Do("wait 1");
            Assert.Contains("division: CALIFORNIA LEAGUE NORTHERN", table);
            Assert.Contains("tabA: A (focused)", table);

            var finished = DataManager.Instance.BallGameDataStore.GetBallGames().Where(g => g.Status == BallGameStatus.Finished).ToList();
            var rows = UnityEngine.Object.FindObjectsOfType<TeamStatRow>().Where(r => r.transform.parent.name == "list").OrderBy(r => r.name).ToList();
            var teams = DataManager.Instance.TeamDataStore.GetTeams().Where(t => t.TeamTier == Tier.A_Advanced).ToList();
            foreach (TeamStatRow row in rows)
            {
                // The text of the row's child label with that name.
                string L(string n) => row.transform.GetComponentsInChildren<UILabel>().First(l => l.name == n).text;
                // The team is matched by its upper-cased name; Single throws if no team matches,
                // or more than one does.
                ITeam team = teams.Single(t => t.Name.ToUpper() == L("teamname"));
                // Wins and losses are counted afresh from every finished game, on either side of
                // the field.
                int wins = finished.Count(g => g.HomeclubTeam == team && g.HomeclubScore > g.AwayScore || g.VisitorTeam == team && g.AwayScore > g.HomeclubScore);
                int losses = finished.Count(g => g.HomeclubTeam == team && g.HomeclubScore < g.AwayScore || g.VisitorTeam == team && g.AwayScore < g.HomeclubScore);
                Assert.Equal(wins.ToString(), L("wins"));
                Assert.Equal(losses.ToString(), L("losses"));
                // The {0:.000} format drops the leading zero, so 2 wins and 1 loss gives ".667"; a
                // team with no games shows ".000".
                Assert.Equal(wins + losses == 0 ? ".000" : string.Format("{0:.000}", (float)wins / (wins + losses)), L("winpercent"));
                var division = teams.Where(t => t.League == team.League && t.Division == team.Division).ToList();
                // The leader is the team with the highest stored win percentage in the same league
                // and division.
                ITeam leader = division.OrderByDescending(t => t.GetStat(TeamStatType.WinPercentage).Value).First();
                int lw = (int)leader.GetStat(TeamStatType.Wins).Value, ll = (int)leader.GetStat(TeamStatType.Losses).Value;
                // Games behind is half the difference in wins plus the difference in losses:
                // leader 3-0 and team 1-2 gives (3-1+2-0)/2 = 2, shown as "2.0"; the leader
                // itself, or anyone level, shows "-".
                float gb = (lw - wins + losses - ll) / 2f;
                Assert.Equal(gb > 0 ? gb.ToString("F1") : "-", L("gamesbehind"));
            }
            // Each finished A-tier game adds one win and one loss, so the A teams' wins and losses
            // together come to twice the number of those games.
            Assert.Equal(finished.Count(g => g.HomeclubTeam.TeamTier == Tier.A_Advanced) * 2, teams.Sum(t => (int)(t.GetStat(TeamStatType.Wins).Value + t.GetStat(TeamStatType.Losses).Value)));
        }

        /// <summary>Computer games played through the state graph, headless: scores, innings, ending, records and credited runs agree.</summary>
        [Fact]
        public void MatchRules()
        {
            // Starts on the Master scene without a career, so every game taken is a computer game.
            TestGame.Start("Master");
            var games = DataManager.Instance.BallGameDataStore.GetBallGames().Where(g => !SimManager.IsUserGame(g)).Take(40).ToList();
            int runs = 0, nineInnings = 0;
            foreach (IBallGame game in games)
            {
                // Player run totals and team records are recorded before each game, so the deltas
                // can be compared with its score.
                var homePlayers = game.HomeclubTeam.GetPlayers().ToList();
                var awayPlayers = game.VisitorTeam.GetPlayers().ToList();
                float Runs(System.Collections.Generic.List<IPlayer> ps) => ps.Sum(p => p.GetStat(PlayerStatType.Runs).Value);
                float homeRuns = Runs(homePlayers), awayRuns = Runs(awayPlayers);
                float homeWins = game.HomeclubTeam.GetStat(TeamStatType.Wins).Value, awayLosses = game.VisitorTeam.GetStat(TeamStatType.Losses).Value;

                // Each game gets its own simulator instance from the MatchSimulator prefab,
                // destroyed at the end of the loop.
                var go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("MatchSimulator"));
                var sim = go.GetComponent<MatchSimulation>();
                sim.SetupMatch(game);
                // The match is complete right after StartSimulation returns, so the whole game
                // runs within this call here.
                sim.StartSimulation();
                Match m = sim.Match;

                Assert.True(sim.IsComplete());
                Assert.Equal(BallGameStatus.Finished, game.Status);
                Assert.Equal((m.HomeScore, m.AwayScore), (game.HomeclubScore, game.AwayScore));
                Assert.NotEqual(m.HomeScore, m.AwayScore);
                // The test reads CurrentInning + 1 as the inning number, so at least nine innings
                // are required, and a tie is never allowed.
                Assert.True(m.CurrentInning + 1 >= 9);
                // a game ends going into a bottom half the home side leads, or with the visitors ahead after a full extra inning
                Assert.Equal(m.IsInningBottom, m.HomeScore > m.AwayScore);
                if (!m.IsInningBottom) Assert.True(m.CurrentInning + 1 >= 10);
                runs += m.HomeScore + m.AwayScore;
                // Counts a game as nine innings when the number of the last inning played is 9,
                // reading CurrentInning + 1 when it ended going into a bottom half and
                // CurrentInning otherwise.
                if ((m.IsInningBottom ? m.CurrentInning + 1 : m.CurrentInning) == 9) nineInnings++;
                bool homeWon = m.HomeScore > m.AwayScore;
                // The home side gains a win and the visitors a loss only when home won.
                Assert.Equal(homeWins + (homeWon ? 1 : 0), game.HomeclubTeam.GetStat(TeamStatType.Wins).Value);
                Assert.Equal(awayLosses + (homeWon ? 1 : 0), game.VisitorTeam.GetStat(TeamStatType.Losses).Value);
                // The runs credited to each side's players rise by exactly that side's score.
                Assert.Equal(m.HomeScore, Runs(homePlayers) - homeRuns);
                Assert.Equal(m.AwayScore, Runs(awayPlayers) - awayRuns);
                UnityEngine.Object.Destroy(go);
            }
            // the weight tables give the run totals the quick sim draws for the other games (about 7 a game), most in nine innings
            Assert.InRange((float)runs / games.Count, 4f, 11f);
            // More than half of the games must end in nine innings; on failure, the message gives
            // the count.
            Assert.True(nineInnings > games.Count / 2, nineInnings + " of " + games.Count);
        }
    }
}
