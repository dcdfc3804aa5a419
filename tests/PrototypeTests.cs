// The batting prototype scenes (a hit and a miss in each) and the pitching test scene, driven as a player would.
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test loads one scene, waits for the pitch with the engine loop, gives input through
    /// TestGame commands and pointer calls, then checks the printed feedback labels and the ball's
    /// Rigidbody velocity. The ball is looked up by name on every access, so the helpers keep
    /// working after a reset or a scene load.
    /// </summary>
    public class PrototypeTests
    {
        static Transform Ball => TestGame.Find<Transform>("Ball");
        static Rigidbody Body => TestGame.Find<Rigidbody>("Ball");

        /// <summary>Runs until the pitch (from z 15 toward the plate, 0.2 a frame) is at z.</summary>
        static void UntilBall(float z) => Assert.True(EngineLoop.RunUntil(() => Body.velocity.z < 0 && Ball.position.z <= z, 20));

        /// <summary>Runs until the ball is reset for the next pitch; returns the printout.</summary>
        static string NextPitch()
        {
            // The exact comparisons match only the reset state: the ball placed back at z 15 and
            // at rest. A ball that is merely passing through z 15 still has velocity, so it does
            // not match.
            Assert.True(EngineLoop.RunUntil(() => Ball.position.z == 15 && Body.velocity == Vector3.zero, 20));
            // The printout carries the feedback labels, which lets the score test read the result
            // of the pitch that just ended.
            return TestGame.Do("print");
        }

        /// <summary>Finger down, moved to (x1, y1) over some frames and kept down.</summary>
        static void Hold(float x0, float y0, float x1, float y1, int frames = 10)
        {
            // The loop runs i from 0 to frames inclusive, so there are frames + 1 pointer samples
            // from (x0, y0) to exactly (x1, y1), all with the pointer down. With the default 10,
            // Hold(160, 240, 160, 300) raises y by 6 per sample.
            for (int i = 0; i <= frames; i++) EngineLoop.SetPointer(Mathf.Lerp(x0, x1, i / (float)frames), Mathf.Lerp(y0, y1, i / (float)frames), true);
        }

        /// <summary>
        /// Lifts the finger at (x, y), which is what triggers the swing in hold-and-release scenes.
        /// It then waits 1 so the swing resolves, and returns the printout.
        /// </summary>
        static string Release(float x, float y)
        {
            EngineLoop.SetPointer(x, y, false);
            return TestGame.Do("wait 1");
        }

        /// <summary>
        /// A hit needs Perfect or Good timing and a distance whose first digit is 1-9, so a
        /// distance of 0 fails. The ball must also be heading outfield at more than 5 in z. Its
        /// launch angle is Asin(vy / |v|) in degrees, compared to up at precision 0; for example,
        /// velocity (0, 10, 10) gives 45.
        /// </summary>
        static void AssertHit(string shown, float up = 0)
        {
            Assert.Matches("timingFeedback: (Perfect|Good) Timing", shown);
            Assert.Matches(@"distanceFeedback: [1-9]\d* f", shown);
            Assert.True(Body.velocity.z > 5);
            Assert.Equal(up, Mathf.Asin(Body.velocity.y / Body.velocity.magnitude) * Mathf.Rad2Deg, 0);
        }

        static void AssertMissed(string shown, string feedback)
        {
            Assert.Contains("hitFeedback: " + feedback, shown);
            // Two more seconds must pass without any timing feedback, so a miss is never reported
            // later as a hit. A ball with z velocity at or below 0 has not been batted back.
            Assert.DoesNotContain("Timing", TestGame.Do("wait 2"));
            Assert.True(Body.velocity.z <= 0);
        }

        [Fact]
        public void AccTapInTheZoneHitsAndTiltingTheReticuleAwayMisses()
        {
            // At z 4.5 a centre tap counts as in the zone. After the tilt, the same tap at the
            // same moment must miss because the reticule no longer covers the ball.
            TestGame.Start("BattingAcc");
            UntilBall(4.5f);
            TestGame.Do("touch 160 240");
            AssertHit(TestGame.Do("wait 1"));
            NextPitch();
            TestGame.Do("tilt 0.5 0 -0.87");
            UntilBall(4.5f);
            AssertMissed(TestGame.Do("touch 160 240"), "Aim For The Ball");
        }

        [Fact]
        public void AccWithTapHitsTheSweetSpotAndAnEarlyTapMisses()
        {
            TestGame.Start("BattingAccWithTap");
            UntilBall(4.5f);
            TestGame.Do("touch 160 240");
            AssertHit(TestGame.Do("wait 1"), 15);
            NextPitch();
            // At z 12 the pitch has only just left its start at 15, so the tap is early.
            UntilBall(12);
            AssertMissed(TestGame.Do("touch 160 240"), "Early Swing");
        }

        [Fact]
        public void PowerHoldAndReleaseHitsAPopFlyResetAndEarlyRelease()
        {
            TestGame.Start("BattingPower");
            UntilBall(12);
            // The finger goes down while the ball is at z 12 and drags 60 px up, loading the
            // swing. Releasing at z 3 hits a 45 degree pop fly at a speed of 20 to 25.
            Hold(160, 240, 160, 300);
            UntilBall(3);
            AssertHit(Release(160, 300), 45);
            Assert.InRange(Body.velocity.magnitude, 20, 25);
            NextPitch();
            UntilBall(10);
            // The reset button returns the ball to z 15 mid-pitch, so the tap that follows comes
            // before any pitch and counts as early.
            Assert.Contains("ball at z 15.0", TestGame.Do("send ResetButton OnClick"));
            AssertMissed(TestGame.Do("touch 160 240"), "Early Swing");
        }

        [Fact]
        public void ReticuleHeldOnTheBallHitsAndDraggedAwayMisses()
        {
            TestGame.Start("BattingReticule");
            Hold(160, 240, 160, 240);
            UntilBall(3);
            AssertHit(Release(160, 240), 15);
            NextPitch();
            // Dragging the reticule 100 px right moves it off the ball's path, so a release on
            // time still misses.
            Hold(160, 240, 260, 240);
            UntilBall(3);
            AssertMissed(Release(260, 240), "Aim For The Ball");
        }

        [Fact]
        public void ReticuleAndSwipeHitsSwitchesSidesAndAnEarlySwipeMisses()
        {
            TestGame.Start("BattingReticuleAndSwipe");
            // Before the switch the right half holds the reticule and the left half takes swipes,
            // as the swapped labels after SwitchSide show.
            TestGame.Do("touch 240 240");
            UntilBall(5);
            TestGame.Do("drag 40 200 140 260 0.1");
            AssertHit(TestGame.Do("wait 1"), 15);
            NextPitch();
            string shown = TestGame.Do("send SwitchSide OnClick");
            Assert.Contains("leftSideLabel: Reticule", shown);
            Assert.Contains("rightSideLabel: Swipe", shown);
            // After the switch the reticule is placed on the left. The swipe on the right then
            // comes at once, before the pitch arrives, so it is early.
            TestGame.Do("touch 80 240");
            AssertMissed(TestGame.Do("drag 200 200 300 260 0.1"), "Early Swing");
        }

        [Fact]
        public void ReticuleAndTapHitsAndATapBeforeThePitchMisses()
        {
            TestGame.Start("BattingReticuleAndTap");
            TestGame.Do("touch 240 240");
            UntilBall(4.5f);
            // The reticule stays on the right while the left-side tap swings. After SwitchSide
            // that same right-side touch is a tap made before the pitch.
            TestGame.Do("touch 80 240");
            AssertHit(TestGame.Do("wait 1"), 15);
            NextPitch();
            Assert.Contains("leftSideLabel: Reticule", TestGame.Do("send SwitchSide OnClick"));
            AssertMissed(TestGame.Do("touch 240 240"), "Early Swing");
        }

        [Fact]
        public void SwipeHitsResetsAndAnEarlySwipeMisses()
        {
            TestGame.Start("BattingSwipe");
            UntilBall(4.5f);
            TestGame.Do("drag 100 200 200 260 0.1");
            AssertHit(TestGame.Do("wait 1"), 15);
            NextPitch();
            UntilBall(10);
            Assert.Contains("ball at z 15.0", TestGame.Do("send ResetButton OnClick"));
            // The reset restarts the pitch, so the test waits for z 10 again before the early
            // swipe.
            UntilBall(10);
            AssertMissed(TestGame.Do("drag 100 200 200 260 0.1"), "Early Swing");
        }

        [Fact]
        public void SwipeWithDirectionFromHighUpHitsAPopFlyAndEarlyMisses()
        {
            TestGame.Start("BattingSwipeWithDirection");
            UntilBall(4.5f);
            // The same horizontal swipe made high on the screen (y 400) gives a 45 degree lift.
            // One made at y 200 is only used to show an early miss.
            TestGame.Do("drag 100 400 200 400 0.1");
            AssertHit(TestGame.Do("wait 1"), 45);
            NextPitch();
            UntilBall(10);
            AssertMissed(TestGame.Do("drag 100 200 200 200 0.1"), "Early Swing");
        }

        [Fact]
        public void SwipeWithDragLoadsByPullingDownHitsAndEarlyReleaseMisses()
        {
            TestGame.Start("BattingSwipeWithDrag");
            Hold(160, 400, 160, 300);
            UntilBall(3);
            AssertHit(Release(260, 250), 15);
            NextPitch();
            // The swing is loaded by pulling down from y 400 to 300 and fires when the finger is
            // released elsewhere. Releasing half a second later, before the ball is close, is
            // early.
            Hold(160, 400, 160, 300);
            TestGame.Do("wait 0.5");
            AssertMissed(Release(260, 250), "Early Swing");
        }

        [Fact]
        public void PrototypeSceneHitsMissesAndChangesScene()
        {
            TestGame.Start("BattingPrototype");
            Hold(160, 240, 160, 240);
            UntilBall(3);
            AssertHit(Release(160, 240), 15);
            NextPitch();
            AssertMissed(TestGame.Do("touch 160 240"), "Early Swing");
            // ChangeScene loads BattingAcc; the printout marks the new scene, and loadedLevelName
            // confirms it.
            Assert.Contains("[scene BattingAcc]", TestGame.Do("send ChangeScene OnClick"));
            Assert.Equal("BattingAcc", Application.loadedLevelName);
        }

        [Fact]
        public void TargetHitsScoreAThousandTimesTheStreakAndAMissEndsIt()
        {
            TestGame.Start("BattingAcc");
            foreach (int points in new[] { 1000, 3000 })
            {
                float x = TestGame.Find<Transform>("HitTarget").position.x;
                // Turns the target's x into the yaw Atan2(x, 59.6) in degrees, then into the
                // release z on the line given in the trailing note. For example, x 0 gives yaw 0
                // and z = 0.6 + 0.5 * 5.1 = 3.15; x 59.6 gives yaw 45 and z 0.6.
                float z = 0.6f + (45 - Mathf.Atan2(x, 59.6f) * Mathf.Rad2Deg) / 90 * 5.1f;   // release z 0.6..5.7 gives yaw +45..-45
                UntilBall(z + 0.5f);
                TestGame.Do("touch 160 240");
                // The first hit shows 1000 and the second 3000, a running total of 1000 + 2000 at
                // a streak of 2.
                Assert.Contains("pointsFeedback: " + points, NextPitch());
            }
            Assert.Contains("multipliarFeedback: x 2", TestGame.Do("print"));
            UntilBall(10);
            // A tap at z 10 misses, which drops the multiplier to 0 but keeps the 3000 already
            // scored.
            TestGame.Do("touch 160 240");
            string shown = NextPitch();
            Assert.Contains("multipliarFeedback: x 0", shown);
            Assert.Contains("pointsFeedback: 3000", shown);
        }

        [Fact]
        public void PitchingTestCountsStrikesForTracedPitchesAndCyclesCameras()
        {
            TestGame.Start("PitchingTest");
            // The strike count comes back in the printout of SelectPitchType. The same traced drag
            // scores a strike for both a fastball and a curveball.
            Assert.Contains("strikes: Strikes: 0", TestGame.Do("send GameManager SelectPitchType FastBall"));
            TestGame.Do("drag 67 243 253 238 1");
            TestGame.Do("wait 2");
            Assert.Contains("strikes: Strikes: 1", TestGame.Do("send GameManager SelectPitchType CurveBall"));
            TestGame.Do("drag 67 243 253 238 1");
            TestGame.Do("wait 2");
            Assert.Contains("strikes: Strikes: 2", TestGame.Do("send GameManager SelectPitchType FastBall"));
            // A drag ending lower sends a ball whose z velocity is positive. After it the strike
            // count reads 0 again.
            TestGame.Do("drag 67 243 253 300 1");
            TestGame.Do("wait 0.5");
            Assert.True(TestGame.Find<Rigidbody>("PitchingBall").velocity.z > 0);
            TestGame.Do("wait 3");
            Assert.Contains("strikes: Strikes: 0", TestGame.Do("send GameManager SelectPitchType CurveBall"));
            // NextCamera steps through the cameras in order, and no engine errors may have been
            // logged before the back button loads MicroGames.
            Assert.Contains("camera Camera", TestGame.Do("send GameManager NextCamera"));
            Assert.Contains("camera SideCamera", TestGame.Do("send GameManager NextCamera"));
            Assert.Empty(EngineLoop.Errors);
            TestGame.Do("send GameManager OnBackButtonClicked");
            Assert.Equal("MicroGames", Application.loadedLevelName);
        }
    }
}
