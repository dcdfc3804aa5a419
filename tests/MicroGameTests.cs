// The four micro games played by touch in practice (GameIntro's Tutorials: the tutorial match of teams 95 and 93)
// and inside a match. The player watches the 3D field; the tests read where things are from the game's cameras.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ObjectPersistence;
using Torbenia.Sports.Baseball.Enums;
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
            ScreenBlackboard.CurrentMicroGame = MicroGameType.None; // as in a new process
            TestGame.Do("send GameIntro OnTutorialsBtnClicked");
            if (tier != null) TestGame.Do("send MicroGames On" + tier + "BtnClicked");
            return TestGame.Do("send MicroGames On" + game + "BtnClicked");
        }

        /// <summary>Asserts the printout shows (or does not show) the text; a failure prints the whole screen.</summary>
        static void Shows(string expected, string text, bool shown = true) => Assert.True(text.Contains(expected) == shown, (shown ? "missing " : "unexpected ") + expected + " in\n" + text);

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
            Shows("SWIPE TO SWING", page);
            Shows("1/3", page);
            TestGame.Do("touch 160 240");
            Shows("DOWN FOR A GROUND BALL", TestGame.Do("touch 160 240"));
            Shows("TAP TO CONTINUE", shown: false, text: TestGame.Do("touch 160 240"));
            var game = UnityEngine.Object.FindObjectOfType<BattingGame>();
            Assert.True(Get<int>(game, "m_maxPitchElement") <= game.m_maxPitchElementAA);   // A throws no pitch that AA does not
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
            Shows("BATTING", shown);
            Assert.True(CYVERAGameState.Instance.HasSeenBattingTutorial);
        }

        [Fact]
        public void PitchingTraceScoreSetsThePitch()
        {
            Shows("TRACE TO PITCH", Practice("Pitching"));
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
            Shows("FeedbackText: GREAT PITCH!", Pitch(true));
            string next = Until(() => Get<bool>(game, "m_bReset") || game == null);
            Assert.True(next.Contains("STRIKE 1!") || next.Contains("BALL 1!") || game == null || Get<bool>(game, "m_bGameComplete"), next);
            if (game != null && !Get<bool>(game, "m_bGameComplete"))
                Shows("FeedbackText: POOR PITCH", Pitch(false));
        }

        [Fact]
        public void CatchingHoldOnTheBallCatchesIt()
        {
            Shows("HOLD TO MOVE TOWARDS THE BALL", Practice("Catching"));
            TestGame.Do("touch 160 240");
            foreach (var (location, zone) in new[] { (BallLocation.ShallowLeftOutfield, Manager.LeftField), (BallLocation.DeepLeftOutfield, Manager.DeepLeftField),
                (BallLocation.ShallowCenterOutfield, Manager.CenterField), (BallLocation.DeepCenterOutfield, Manager.DeepCenterField),
                (BallLocation.ShallowRightOutfield, Manager.RightField), (BallLocation.DeepRightOutfield, Manager.DeepRightField) })
                Assert.Same(zone, Manager.GetFieldZone(location));   // each landing spot has its own zone
            var game = UnityEngine.Object.FindObjectOfType<CatchingGame>();
            UnitPlayer fielder = Get<UnitPlayer>(game, "m_fielder");
            Vector3 target = Get<Vector3>(game, "m_vTarget"), start = fielder.Position;
            // The fielding clock starts a set time after this ball lands, not after a fixed flight.
            Assert.Equal(Get<float>(game, "m_hitTargetTime") + game.m_perfectTimeThresholdA, Get<float>(game, "m_perfectTime"), 4);
            // Hold the finger on the landing crosshair until the fielder is there (held on, he runs past it), then wait for the ball.
            while (game != null && !Get<bool>(game, "m_bReset"))
            {
                Vector2 p = Screen(game.m_camera, target);
                EngineLoop.SetPointer(p.x, p.y, Utilities.GetDistanceXZ(fielder.Position, target) > 1f);
                EngineLoop.Step();
            }
            EngineLoop.SetPointer(0, 0, false);
            string shown = TestGame.Do("print");
            Assert.True(System.Text.RegularExpressions.Regex.IsMatch(shown, "FeedbackText: (GREAT|GOOD|POOR) CATCH!"), shown);
            Assert.True(Vector3.Distance(fielder.Position, target) <= Vector3.Distance(start, target)); // a ball dropping on him is caught where he stands
            Shows("CATCHING", Until(() => MenuShown));
        }

        [Fact]
        public void ThrowingDragToTheBaseThrowsOut()
        {
            Shows("DRAG TO AIM...RELEASE TO THROW", Practice("Throwing"));
            TestGame.Do("touch 160 240");
            string Throw(float turn)
            {
                var game = UnityEngine.Object.FindObjectOfType<ThrowingGame>();
                // Press on the ball and pull back as far as the reference arrow reaches, away from the base as seen
                // from the fielder (the game judges the aim from where he stands, the ball lies under his glove).
                Vector3 ball = Manager.Ball.BallPosition, target = game.ThrowTarget, fromBall = ball - target, back = Get<UnitPlayer>(game, "m_fielder").Position - target;
                fromBall.y = back.y = 0;
                float reach = Mathf.Min(fromBall.magnitude / game.m_maxThrowDistance, 1f) * game.m_maxNormalisedRefArrowLength / 0.9f * game.m_maxDragLength;
                Vector2 from = Screen(game.m_camera, ball), to = Screen(game.m_camera, new Vector3(ball.x, 0, ball.z) + Quaternion.Euler(0, turn, 0) * back.normalized * reach);
                TestGame.Do(FormattableString.Invariant($"drag {from.x:0.00} {from.y:0.00} {to.x:0.00} {to.y:0.00} 0.5"));
                return Until(() => Get<bool>(game, "m_bReset"));
            }
            string shown = Throw(0);
            Shows("FeedbackText2: GREAT THROW!", shown);
            Shows("FeedbackText: OUT!", shown);
            Until(() => MenuShown);
            Shows("TAP TO CONTINUE", shown: false, text: TestGame.Do("send MicroGames OnThrowingBtnClicked"));
            Shows("FeedbackText2: WILD THROW!", Throw(120)); // more than the angle range off: wild wherever the fielder stands
            Shows("THROWING", Until(() => MenuShown));
        }

        [Fact]
        public void PracticeMenuPicksGameAndDifficultyAndComesBack()
        {
            TestGame.Start();
            ScreenBlackboard.CurrentMicroGame = MicroGameType.None;
            string menu = TestGame.Do("send GameIntro OnTutorialsBtnClicked");
            foreach (string b in new[] { "BATTING", "PITCHING", "CATCHING", "THROWING", "A ADVANCED", "AAA", "CYVERA", "QUIT" }) Shows(b, menu);
            Shows("Difficulty: / AAA", TestGame.Do("send MicroGames OnAAABtnClicked"));
            Match tutorialMatch = Manager.Tutorial;
            Assert.Equal(new[] { 95, 93 }, new[] { tutorialMatch.HomeTeam.ITeam.Id, tutorialMatch.AwayTeam.ITeam.Id });
            string shown = TestGame.Do("send MicroGames OnCatchingBtnClicked");
            Shows("QUIT", shown: false, text: shown);
            var game = UnityEngine.Object.FindObjectOfType<CatchingGame>();
            Assert.Equal(Tier.AAA, Get<Tier>(game, "m_tier"));
            Assert.Equal(game.m_ballSpeedMultiplierAAA, Get<float>(game, "m_ballSpeedMultiplier"));
            TestGame.Do("touch 160 240");
            // Hands off: the ball drops, the fielder runs to it on his own, then the menu is back.
            shown = Until(() => Get<bool>(game, "m_bReset"));
            Assert.True(shown.Contains("BALL PICKED UP!") || shown.Contains("ERROR! POOR FIELDING") || shown.Contains("CATCH!"), shown);
            Shows("QUIT", Until(() => MenuShown));
            Assert.True(game == null);
            shown = TestGame.Do("send MicroGames OnQuitBtnClicked");
            Shows("[screen GameIntro]", shown);
            Shows("[screen MicroGames]", shown: false, text: shown);
            Assert.Equal(MicroGameType.None, ScreenBlackboard.CurrentMicroGame);
        }

        [Fact]
        public void SwipeShapeDecidesTheSwingType()
        {
            Practice("Batting");
            var game = UnityEngine.Object.FindObjectOfType<BattingGame>();
            typeof(BattingGame).GetField("m_userBattingSkill", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(game, 100);
            MethodInfo swingType = typeof(BattingGame).GetMethod("GetSwingType", BindingFlags.Instance | BindingFlags.NonPublic);
            // Start and 0.2 s heights as screen fractions; at full skill the swing nearly always keeps the type the swipe asked for.
            string Mostly(float start, float mid) => Enumerable.Range(0, 200).Select(_ => swingType.Invoke(game, new object[] { start, mid }).ToString())
                .GroupBy(t => t).OrderByDescending(g => g.Count()).First().Key;
            Assert.Equal("LineDrive", Mostly(0.6f, 0.6f));
            Assert.Equal("LineDrive", Mostly(0.6f, 0.58f));
            Assert.Equal("Grounder", Mostly(0.6f, 0.45f));
            Assert.Equal("Normal", Mostly(0.45f, 0.5f));
            Assert.Equal("SweetSpot", Mostly(0.25f, 0.3f));
        }

        [Fact]
        public void BattingInsideAMatchHandsTheResultToThePlay()
        {
            TestGame.Start();
            ScreenBlackboard.CurrentMicroGame = MicroGameType.None;
            TestGame.NewCareer("00_Team", "07_Position");
            TestGame.Do("wait 2");
            TestGame.Do("send NavButton4 OnClick");
            MatchSimulation sim = SimManager.Instance.UserSim;
            TestGame.Do("send NavButton4 OnClick");
            TestGame.Do("send playButton OnClick");
            // The sim runs until the player comes up to bat: the MicroGames screen opens on the batting game.
            // A ball hit to the player before that opens the catching or throwing game, which the player taps through.
            BattingGame game = null;
            bool Fielding() => UnityEngine.Object.FindObjectOfType<CatchingGame>() != null || UnityEngine.Object.FindObjectOfType<ThrowingGame>() != null;
            for (int waited = 0; (game = UnityEngine.Object.FindObjectOfType<BattingGame>()) == null; waited++)
            {
                Assert.True(waited < 300);
                if (Fielding()) TestGame.Do("touch 160 240");
                EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<BattingGame>() != null, 1);
            }
            Assert.Equal(MicroGameType.Batting, ScreenBlackboard.CurrentMicroGame);
            Shows("SWIPE TO SWING", Until(() => Manager.TutorialManager.m_pageCount.text == "1/3", 2));
            for (int i = 0; i < 3; i++) TestGame.Do("touch 160 240");
            BatAction action = sim.BatAction;
            Ball ball = Manager.Ball;
            while (game != null && !Get<bool>(game, "m_bGameComplete"))
            {
                EngineLoop.RunUntil(() => game == null || Get<bool>(game, "m_bGameComplete") || ball.PhysicalBall.renderer.enabled && ball.BallPosition.z < 6f, 10);
                if (game == null || Get<bool>(game, "m_bGameComplete")) break;
                TestGame.Do(Get<Pitch>(game, "m_currentPitch").m_InStrikeZone ? "drag 160 150 60 420 0.15" : "wait 1");
            }
            AtBat? result = action.AtBatResult;
            Assert.True(result == AtBat.HitBall ? action.Direction == HitDirection.FarLeft || action.Direction == HitDirection.Left : action.StrikeCount == 3 || action.BallCount == 4);
            string back = Until(() => ScreenManager.GetLoadedScreen("MatchScreen").IsVisible && !ScreenManager.GetLoadedScreen("MicroGames").gameObject.activeSelf, 10);
            Shows("[screen MatchScreen]", back);
            string play = back.Split('\n').Last(l => l.Contains("line: Tester"));
            Assert.True(result == AtBat.Out ? play.Contains("struck out") : result == AtBat.Walk ? play.Contains("walked") : !play.Contains("struck out"), play);
        }
    }
}
