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

        [Fact]
        public void Experiment()
        {
            NewCareer();
            Errors();
            var gs = CYVERAGameState.Instance;
            var sim = SimManager.Instance;
            gs.MatchSpeedIndex = 2;
            sim.StartCoroutine(sim.SimToDate(new BallGameDate(5, 5, 2014)));
            for (int i = 0; i < 20; i++) { EngineLoop.RunFor(2); if (Host.Commands.Find("noButton") != null) TestGame.Do("send noButton OnClick"); }
            Errors();
            foreach (string c in new[] { "send NavButton1 OnClick", "send NavButton1 OnClick", "wait 3" }) Step(c);
            while (Host.Commands.Find("collectButton") != null) Step("send collectButton OnClick"); 
            Step("send NavButton4 OnClick");
            Step("send NavButton4 OnClick");
            var t = System.Diagnostics.Stopwatch.StartNew();
            Step("send MatchScreen OnPlayBtnClicked");
            for (int i = 0; i < 60 && !(sim.UserSim?.IsComplete() ?? true); i++) { EngineLoop.RunFor(5); o.WriteLine(i + " " + t.ElapsedMilliseconds); }
            o.WriteLine("match took " + t.ElapsedMilliseconds + " ms");
            Step("wait 3");
            Step("send continueButton OnClick");
            Step("wait 5");
        }
    }
}
