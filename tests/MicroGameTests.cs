// The four micro games played by touch in practice (GameIntro's Tutorials) and inside a match.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MicroGameTests
    {
        internal static T Get<T>(object o, string field) => (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        internal static MicroGamesManager Manager => TestGame.Find<MicroGamesManager>("MicroGamesManager");

        /// <summary>GameIntro's Tutorials, then the game's button on the practice menu; returns the first tutorial page.</summary>
        internal static string Practice(string game)
        {
            TestGame.Start();
            TestGame.Do("send GameIntro OnTutorialsBtnClicked");
            return TestGame.Do("send MicroGames On" + game + "BtnClicked");
        }

        internal static string Until(Func<bool> done, float seconds = 15) { EngineLoop.RunUntil(done, seconds); return TestGame.Do("print"); }

        internal static Vector3 Screen(Camera cam, Vector3 world) => cam.WorldToScreenPoint(world);
    }
}
