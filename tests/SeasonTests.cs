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
            o.WriteLine(NewCareer());
            Errors();
            var gs = CYVERAGameState.Instance;
            o.WriteLine("date " + gs.CurrentDate + " team " + gs.HumanPlayer.Team.Name + " " + gs.HumanPlayer.Team.TeamTier);
            var sim = SimManager.Instance;
            var end = new BallGameDate(5, 5, 2014);
            sim.StartCoroutine(sim.SimToDate(end));
            for (int i = 0; i < 20; i++) { EngineLoop.RunFor(2); if (Host.Commands.Find("noButton") != null) TestGame.Do("send noButton OnClick"); }
            Errors();
            o.WriteLine("date " + gs.CurrentDate + " state " + sim.SimToDateState + " " + sim.SimToDateCancelReason + " simmed " + sim.UserGamesSimmed);
            o.WriteLine(Host.Commands.Print());
            o.WriteLine(TestGame.Do("send NavButton1 OnClick"));
            Errors();
            o.WriteLine(TestGame.Do("send NavButton1 OnClick"));
            for (int i = 0; i < 10; i++) { EngineLoop.RunFor(2); if (Host.Commands.Find("noButton") != null) TestGame.Do("send noButton OnClick"); }
            Errors();
            o.WriteLine("date " + gs.CurrentDate + " state " + sim.SimToDateState + " " + sim.SimToDateCancelReason + " simmed " + sim.UserGamesSimmed + " playoffs " + sim.IsPlayoffs);
            o.WriteLine(Host.Commands.Print());
        }
    }
}
