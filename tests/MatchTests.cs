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
            for (int i = 0; i < 60; i++) { EngineLoop.Step(); var n = Object.FindObjectsOfType<ScreenBase>(); var cos = (System.Collections.IList)typeof(EngineLoop).GetField("s_coroutines", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
                string cs = string.Join(";", cos.Cast<object>().Select(c => { var t = c.GetType(); var st = (System.Collections.IEnumerable)t.GetField("m_stack", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(c); return ((Component)t.GetField("m_owner", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(c)).name + ":" + string.Join("/", st.Cast<object>().Select(x => x.GetType().Name)); }));
                o.WriteLine(cs); o.WriteLine(i + " " + n.Length + " " + n.Count(x => x.gameObject.activeSelf) + " " + string.Join(",", EngineLoop.Errors.Select(e => e.StackTrace.Split('\n')[0]))); EngineLoop.Errors.Clear(); }
            foreach (var sb in Object.FindObjectsOfType<ScreenBase>()) o.WriteLine(sb.name + " " + sb.IsVisible + " " + sb.gameObject.activeSelf);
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
