using System.Linq;
using ObjectPersistence;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class MatchTests
    {
        readonly ITestOutputHelper o;
        public MatchTests(ITestOutputHelper o) { this.o = o; }

        [Fact]
        public void Scratch()
        {
            TestGame.Start();
            CYVERAGameState.Instance.ChangeTier(Tier.A_Advanced);
            UiAssetCache.CachePlayerTeamLogo(CYVERAGameState.Instance.HumanPlayer.Team);
            ScreenManager.LoadScreenGroup("MainScreenGroup", ScreenManager.LoadMode.Replace);
            EngineLoop.RunFor(2);
            o.WriteLine(Host.Commands.Print());
            foreach (var e in EngineLoop.Errors) o.WriteLine("ERR " + e);
            EngineLoop.Errors.Clear();
            foreach (var line in System.IO.File.ReadAllLines("/tmp/matchw/cmds.txt"))
            {
                if (line.StartsWith("#")) continue;
                string r = TestGame.Do(line);
                o.WriteLine("> " + line + "\n" + r);
                foreach (var e in EngineLoop.Errors) o.WriteLine("ERR " + e);
                EngineLoop.Errors.Clear();
            }
        }
    }
}
