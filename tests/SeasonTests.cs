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
        public SeasonTests(ITestOutputHelper o) { this.o = o; }

        static string NewCareer()
        {
            TestGame.Start();
            foreach (string c in new[] { "send GameIntro OnNextScreenClicked", "send okButton OnClick", "send 00_Team OnClick", "send 04_Position OnClick",
                "send firstNameInput OnInput Joe", "send lastNameInput OnInput Tester", "send NavButton4 OnClick" }) TestGame.Do(c);
            return TestGame.Do("wait 5");
        }

        void Errors() { foreach (var e in EngineLoop.Errors.Select(e => string.Join(" | ", e.ToString().Split('\n').Take(3))).Distinct()) o.WriteLine("ERR " + e); EngineLoop.Errors.Clear(); }

        [Fact]
        public void Experiment()
        {
            NewCareer();
            Errors();
            var gs = CYVERAGameState.Instance;
            var sim = SimManager.Instance;
            sim.StartCoroutine(sim.SimToDate(new BallGameDate(5, 5, 2014)));
            for (int i = 0; i < 20; i++) { EngineLoop.RunFor(2); if (Host.Commands.Find("noButton") != null) TestGame.Do("send noButton OnClick"); }
            Errors();
            o.WriteLine("date " + gs.CurrentDate + " state " + sim.SimToDateState + " " + sim.SimToDateCancelReason + " simmed " + sim.UserGamesSimmed);
            foreach (string c in new[] { "send NavButton1 OnClick", "send NavButton1 OnClick", "wait 3", "send collectButton OnClick", "wait 3", "send NavButton2 OnClick", "send NavButton1 OnClick", "send NavButton4 OnClick", "wait 3" })
            {
                o.WriteLine("> " + c); o.WriteLine(TestGame.Do(c)); Errors();
                o.WriteLine("date " + gs.CurrentDate + " playoffs " + sim.IsPlayoffs + " end " + sim.EndOfSeason + " ready " + gs.IsReadyToStartNewSeason);
            }
        }
    }
}
