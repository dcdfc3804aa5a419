// The four micro games played by touch in practice (GameIntro's Tutorials: the tutorial match of teams 95 and 93)
// and inside a match. The player watches the 3D field; the tests read where things are from the game's cameras.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ObjectPersistence;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MicroGameTests
    {
        internal static T Get<T>(object o, string field) => (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        internal static MicroGamesManager Manager => TestGame.Find<MicroGamesManager>("MicroGamesManager");
        static bool MenuShown => Manager.TutorialManager.Menu.activeInHierarchy;

        /// <summary>GameIntro's Tutorials, then the game's button on the practice menu; returns the first tutorial page.</summary>
        internal static string Practice(string game, string tier = null)
        {
            TestGame.Start();
            TestGame.Do("send GameIntro OnTutorialsBtnClicked");
            if (tier != null) TestGame.Do("send MicroGames On" + tier + "BtnClicked");
            return TestGame.Do("send MicroGames On" + game + "BtnClicked");
        }

        internal static string Until(Func<bool> done, float seconds = 15) { EngineLoop.RunUntil(done, seconds); return TestGame.Do("print"); }

        static Vector2 Screen(Camera cam, Vector3 world) => cam.WorldToScreenPoint(world);

        /// <summary>A finger held down along the points (screen pixels), one point a frame, then lifted.</summary>
        static void Trace(IList<Vector2> points, float seconds)
        {
            int frames = Mathf.CeilToInt(seconds / EngineLoop.FrameTime);
            for (int i = 0; i <= frames; i++)
            {
                float t = (points.Count - 1) * i / (float)frames;
                int k = Math.Min((int)t, points.Count - 2);
                Vector2 p = Vector2.Lerp(points[k], points[k + 1], t - k);
                EngineLoop.SetPointer(p.x, p.y, true);
                EngineLoop.Step();
            }
            EngineLoop.SetPointer(points[points.Count - 1].x, points[points.Count - 1].y, false);
            EngineLoop.Step();
        }

        [Fact]
        public void BattingSwipeAtThePitchMakesContact()
        {
            string page = Practice("Batting");
            Assert.Contains("SWIPE TO SWING", page);
            Assert.Contains("1/3", page);
            TestGame.Do("touch 160 240");
            Assert.Contains("DOWN FOR A GROUND BALL", TestGame.Do("touch 160 240"));
            Assert.DoesNotContain("TAP TO CONTINUE", TestGame.Do("touch 160 240"));
            var game = UnityEngine.Object.FindObjectOfType<BattingGame>();
            Ball ball = Manager.Ball;
            string shown = "";
            while (game != null && !shown.Contains("CONTACT!") && !shown.Contains("POP FLY!"))
            {
                // Watch the pitch come in; swipe up and to the left as it nears the plate, let balls go by.
                EngineLoop.RunUntil(() => game == null || ball.PhysicalBall.renderer.enabled && ball.BallPosition.z < 6f, 10);
                if (game == null) break;
                shown = Get<Pitch>(game, "m_currentPitch").m_InStrikeZone ? TestGame.Do("drag 160 150 60 420 0.15") : TestGame.Do("wait 1");
                if (Get<int>(game, "m_strikeCount") >= 3) break;
            }
            Assert.True(shown.Contains("CONTACT!") || shown.Contains("POP FLY!"), shown);
            shown = Until(() => MenuShown);
            Assert.Contains("BATTING", shown);
            Assert.True(CYVERAGameState.Instance.HasSeenBattingTutorial);
        }

        [Fact]
        public void PitchingTraceScoreSetsThePitch()
        {
            Assert.Contains("TRACE TO PITCH", Practice("Pitching"));
            TestGame.Do("touch 160 240");
            var game = UnityEngine.Object.FindObjectOfType<PitchingGame>();
            UILabel feedback = Manager.HUD.m_feedbackLabel;
            string Pitch(bool onThePath)
            {
                var pitch = (Pitch)null;
                EngineLoop.RunUntil(() => (pitch = Get<Pitch>(game, "m_currentPitch")) != null && Get<List<GameObject>>(pitch.PathAnalyzer, "m_detectionSpheres")[0].collider.enabled, 10);
                var path = pitch.Nodes.Select(n => Screen(game.m_camera, n)).ToList();
                if (!onThePath) path = new List<Vector2> { path[0], path[0] + new Vector2(60, 60), path.Last() + new Vector2(0, 60) };
                Trace(path, 1f);
                return Until(() => feedback.text != "", 5);
            }
            Assert.Contains("FeedbackText: GREAT PITCH!", Pitch(true));
            string next = Until(() => Get<bool>(game, "m_bReset") || game == null);
            Assert.True(next.Contains("STRIKE 1!") || next.Contains("BALL 1!") || game == null || Get<bool>(game, "m_bGameComplete"), next);
            if (game != null && !Get<bool>(game, "m_bGameComplete"))
                Assert.Contains("FeedbackText: POOR PITCH", Pitch(false));
        }
    }
}
