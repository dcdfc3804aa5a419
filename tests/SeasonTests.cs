using System.Linq;
using ObjectPersistence;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class SeasonTests
    {
        readonly ITestOutputHelper o;
        public SeasonTests(ITestOutputHelper o) { this.o = new Log(o); }
        class Log : ITestOutputHelper
        {
            readonly ITestOutputHelper o; public Log(ITestOutputHelper o) { this.o = o; }
            public void WriteLine(string s) { o.WriteLine(s); System.IO.File.AppendAllText("/tmp/season/log.txt", s + "\n"); }
            public void WriteLine(string f, params object[] a) => WriteLine(string.Format(f, a));
        }

        static string NewCareer()
        {
            TestGame.Start();
            foreach (string c in new[] { "send GameIntro OnNextScreenClicked", "send okButton OnClick", "send 00_Team OnClick", "send 04_Position OnClick",
                "send firstNameInput OnInput Joe", "send lastNameInput OnInput Tester", "send NavButton4 OnClick" }) TestGame.Do(c);
            return TestGame.Do("wait 5");
        }

        void Errors() { foreach (var e in EngineLoop.Errors.Select(e => string.Join(" | ", e.ToString().Split('\n').Take(3))).Distinct()) o.WriteLine("ERR " + e); EngineLoop.Errors.Clear(); }

        void Step(string c)
        {
            o.WriteLine("> " + c); o.WriteLine(TestGame.Do(c)); Errors();
            var gs = CYVERAGameState.Instance; var sim = SimManager.Instance;
            o.WriteLine("date " + gs.CurrentDate + " playoffs " + sim.IsPlayoffs + " end " + sim.EndOfSeason + " ready " + gs.IsReadyToStartNewSeason + " usersim " + (sim.UserSim != null));
        }

        static bool Shown(string name) => Host.Commands.Find(name)?.activeInHierarchy == true;

        /// <summary>Plays the user's pending game as a sim without the match screen (the game's own MatchSimulation, no delay).</summary>
        static void PlayUserGame()
        {
            var s = SimManager.Instance.UserSim;
            if (s == null || s.IsComplete()) return;
            s.InteractiveSim = false;
            s.StartSimulation();
            for (int i = 0; i < 200 && !s.IsComplete(); i++) EngineLoop.RunFor(0.5f);
        }

        void State(string what)
        {
            var gs = CYVERAGameState.Instance; var sim = SimManager.Instance;
            o.WriteLine("== " + what + ": date " + gs.CurrentDate + " tier " + gs.HumanPlayer.Team.TeamTier + " " + gs.HumanPlayer.Team.Name + " playoffs " + sim.IsPlayoffs + " endseason " + sim.EndOfSeason + " ready " + gs.IsReadyToStartNewSeason
                + " usersim " + (sim.UserSim != null && !sim.UserSim.IsComplete() ? sim.UserSim.BallGame.Date + " " + sim.UserSim.BallGame.VisitorTeam.Name + "@" + sim.UserSim.BallGame.HomeclubTeam.Name : "-") + " simstate " + sim.SimToDateState + "/" + sim.SimToDateCancelReason + " score " + gs.PromotionScore + " bucks " + gs.MLBucks + " coins " + gs.InGameCurrency);
        }

        static bool Busy() => Object.FindObjectsOfType<LabelPopup>().Any(p => p.gameObject.activeInHierarchy);

        /// <summary>Lets MainMenu's sim run until its "Simulating games..." popup closes.</summary>
        static void Idle() { for (int i = 0; i < 60 && Busy(); i++) EngineLoop.RunFor(0.5f); EngineLoop.RunFor(1f); }

        [Fact]
        public void Experiment()
        {
            if (System.Environment.GetEnvironmentVariable("SEASON_EXP") == null) return;
            NewCareer();
            Errors();
            var gs = CYVERAGameState.Instance;
            var sim = SimManager.Instance;
            Idle();
            int advances = 0; bool restarted = false;
            for (int i = 0; i < 80; i++)
            {
                State("step " + i);
                if (!restarted && sim.IsPlayoffs && Shown("MainMenu") && sim.UserSim != null && !sim.UserSim.IsComplete())
                {
                    restarted = true;
                    o.WriteLine(string.Join(" ", System.IO.Directory.GetFiles(Application.persistentDataPath).Select(System.IO.Path.GetFileName)));
                    o.WriteLine("RESTART " + TestGame.Start(keepData: true)); Errors();
                    Step("send GameIntro OnNextScreenClicked"); Idle(); Errors();
                    gs = CYVERAGameState.Instance; sim = SimManager.Instance;
                    State("restarted");
                    var store = DataManager.Instance.SingleAPlayoffStores[gs.HumanPlayer.Team.League];
                    o.WriteLine("stage " + store.CurrentStage + " series " + string.Join(",", store.SeriesInPlayOff.Values.Select(x => x.Series + ":" + x.topTeam?.Name + "-" + x.bottomTeam?.Name + " " + x.GetGames().Count(g => g.Status == BallGameStatus.Finished))));
                    continue;
                }
                if (Shown("noButton")) Step("send noButton OnClick");
                else if (Shown("collectButton")) { Step("send collectButton OnClick"); Step("wait 3"); }
                else if (Shown("okButton")) { o.WriteLine(Host.Commands.Print()); Step("send okButton OnClick"); }
                else if (Shown("Promotion")) { o.WriteLine(Host.Commands.Print()); break; }
                else if (Shown("MainMenu") && gs.IsReadyToStartNewSeason) { if (++advances > 1) break; Step("send NavButton4 OnClick"); Step("send yesButton OnClick"); Idle(); Errors(); State("advanced"); }
                else if (Shown("MainMenu") && sim.UserSim != null && !sim.UserSim.IsComplete()) { TestGame.Do("send NavButton4 OnClick"); PlayUserGame(); Errors(); TestGame.Do("send NavButton1 OnClick"); Idle(); Errors(); }
                else Step("wait 2");
            }
            State("end of playoffs");
            o.WriteLine(Host.Commands.Print());
        }
    }
}
