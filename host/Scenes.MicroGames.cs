// The micro games: the "MicroGames" screen (scoreboard, feedback, timer, practice menu, first-play tutorials), the
// MicroGamesManager root beside it with the field (players, ball, bases, zones, strike zone, pitch paths), the
// "Stadium" scene it loads and the four game prefabs its state graph (Fsm/MicroGamesManager) instantiates.
// Metres: home plate at the origin, the field towards +z, first base at +x. Tunables the code leaves to the
// inspector get plain values here.
using System;
using System.Linq;
using ObjectPersistence;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Helpers shared by the field and the four game prefabs. Each makes a named child through
        /// Child and fills in the fields set here.
        /// </summary>
        static class Micro
        {
            /// <summary>
            /// Path and Pitch share this order: index i names both the path "Path_" plus the pitch
            /// name and the Pitch child, so the field's path list and each prefab's pitch list line
            /// up by index.
            /// </summary>
            static readonly string[] Pitches = { "FastBall", "CurveBall", "Slider", "HighBall", "ChangeUp" };
            /// <summary>
            /// Row i gives the x offsets of pitch i at its three later nodes, at z = 9, 0.5 and
            /// -2.5, and PathHeights gives their heights. For CurveBall (i = 1) the nodes are (0,
            /// 2, 17.5), (-1.5, 2, 9), (0.1, 1, 0.5) and (0.3, 0.8, -2.5).
            /// </summary>
            static readonly float[][] PathBends = { new[] { 0, 0, 0f }, new[] { -1.5f, 0.1f, 0.3f }, new[] { 0.8f, 1.6f, 1.8f }, new[] { 0, 0, 0f }, new[] { 1, 0, 0f } };
            /// <summary>
            /// At z = 0.5, only Slider (x 1.6) and HighBall (height 2.5) fall outside the strike
            /// zone box built below. These are the two pitches the batting game marks as balls.
            /// </summary>
            static readonly float[][] PathHeights = { new[] { 1.6f, 1.1f, 0.9f }, new[] { 2, 1, 0.8f }, new[] { 1.6f, 1.1f, 1 }, new[] { 2.4f, 2.5f, 2.5f }, new[] { 2, 1, 0.8f } };

            /// <summary>A field the scene file left empty (a destroyed object reads as null, so no placeholder fills it).</summary>
            internal static T None<T>() where T : Component
            {
                // DestroyImmediate is used rather than Destroy, so the component is already gone
                // when the reference is returned instead of at the end of the frame.
                var c = new GameObject("none").AddComponent<T>();
                UnityEngine.Object.DestroyImmediate(c.gameObject);
                return c;
            }

            internal static GameObject At(GameObject parent, string name, Vector3 pos, params Type[] components)
            {
                // The position is set in world space after parenting, so the parent's placement
                // does not offset it. LookAt below stays at z = 17 wherever its camera is.
                var go = Child(parent, name, components);
                go.transform.position = pos;
                return go;
            }

            internal static Camera Cam(GameObject parent, string name, Vector3 pos, Quaternion rot)
            {
                // The rotation is also in world space and is applied after the position.
                var cam = At(parent, name, pos, typeof(Camera)).GetComponent<Camera>();
                cam.transform.rotation = rot;
                return cam;
            }

            internal static UILabel Label(GameObject parent, string name, string text = "")
            {
                // Text defaults to empty, so labels that the game fills at run time start blank.
                var l = Child<UILabel>(parent, name);
                l.text = text;
                return l;
            }

            internal static UnitPlayer Player(GameObject field, string name, GameObject plane)
            {
                // The player's input plane is the field's ground collider. The catch collider is a
                // child whose handler links back to the player, so the trigger and the UnitPlayer
                // can reach each other.
                var p = Child(field, name, typeof(UnitPlayer), typeof(Animator)).GetComponent<UnitPlayer>();
                p.m_inputPlane = plane;
                p.collisionHandler = Child<UnitCollisionHandler>(p.gameObject, "CatchCollider");
                p.collisionHandler.m_player = p;
                // The reach sphere is a trigger with a 0.35 m radius. Because center is in local
                // space, it sits 1 m above the collider object's origin.
                var reach = p.collisionHandler.gameObject.AddComponent<SphereCollider>();
                (reach.isTrigger, reach.center, reach.radius) = (true, Vector3.up, 0.35f);
                return p;
            }

            internal static SphereCollider Zone(GameObject field, string name, float x, float z, float radius)
            {
                // Zones are spheres on the ground at (x, 0, z). As triggers, they report overlaps
                // but never block the ball or the players.
                var zone = At(field, name, new Vector3(x, 0, z), typeof(SphereCollider)).GetComponent<SphereCollider>();
                (zone.radius, zone.isTrigger) = (radius, true);
                return zone;
            }

            /// <summary>Pitch i from the mound to behind the plate: the iTween path (field) or the Pitch that follows it (prefab).</summary>
            internal static iTweenPath Path(GameObject field, int i)
            {
                var path = Child<iTweenPath>(field, "Path_" + Pitches[i]);
                path.pathName = Pitches[i];
                // The first node is (0, 2, 17.5), just in front of the mound at z = 18.4. The path
                // then adds one point for each z of 9, 0.5 and -2.5, the last 2.5 m behind the
                // plate, and Select's index k picks the matching bend and height.
                path.nodes = new[] { new Vector3(0, 2, 17.5f) }.Concat(new[] { 9, 0.5f, -2.5f }.Select((z, k) => new Vector3(PathBends[i][k], PathHeights[i][k], z))).ToList();
                return path;
            }

            internal static Pitch Pitch(GameObject game, int i, bool strike)
            {
                // Each Pitch is a child named after its pitch. The caller supplies the strike
                // flag, and the fast and slow throw times are 0.8 and 0.9.
                var p = Child<Pitch>(game, Pitches[i]);
                (p.m_InStrikeZone, p.m_throwTimeFast, p.m_throwTimeSlow) = (strike, 0.8f, 0.9f);
                return p;
            }

            internal static GameObject Crosshair(GameObject parent, string name, out MeshRenderer mesh)
            {
                // The crosshair root carries the renderer and the animation. The mesh renderer
                // handed back through out is a separate child named "mesh".
                var go = Child(parent, name, typeof(MeshRenderer), typeof(Animation));
                mesh = Child<MeshRenderer>(go, "mesh");
                return go;
            }

            internal static PlaneTracer Tracer(GameObject parent, Camera cam)
            {
                var tracer = Child<PlaneTracer>(parent, "Tracer");
                tracer.m_camera = cam;
                tracer.m_trailRenderer = Child<TrailRenderer>(tracer.gameObject, "Trail");
                // The trace plane sits 10 m out along the camera's forward direction and takes the
                // camera's rotation, so the thin 100 by 100 box faces the camera square on.
                tracer.m_tracePlane = At(tracer.gameObject, "TracePlane", cam.transform.position + cam.transform.forward * 10, typeof(BoxCollider));
                tracer.m_tracePlane.transform.rotation = cam.transform.rotation;
                tracer.m_tracePlane.GetComponent<BoxCollider>().size = new Vector3(100, 100, 0.01f);
                return tracer;
            }
        }

        /// <summary>
        /// The lambdas registered here run when EngineLoop calls them, not during registration.
        /// </summary>
        static partial void RegisterMicroGames()
        {
            // What the players' animation clips carry: the release of a throw, the bat's contact window, the glove closing.
            Animator.Curves["release"] = ("throw", 0.5f, 0.7f);
            Animator.Curves["contact"] = ("swing", 0.08f, 0.35f);
            Animator.Curves["caught"] = ("catch", 0.2f, 0.4f);
            // The Stadium scene is a single empty root that carries the "TheStadium" tag.
            EngineLoop.RegisterScene("Stadium", () => new GameObject("Stadium") { tag = "TheStadium" });
            s_wiring["MicroGames"] = BuildMicroGames;
            EngineLoop.RegisterPrefab("PathDetectionSphere", () =>
            {
                var go = new GameObject("PathDetectionSphere", typeof(SphereCollider), typeof(MeshRenderer), typeof(PathDetectionSphere));
                // PitchingGame's path analyzers load this prefab. Its detection sphere has a 0.8 m
                // radius.
                go.GetComponent<SphereCollider>().radius = 0.8f;
                return go;
            });
            EngineLoop.RegisterPrefab("BattingGame", () =>
            {
                var go = new GameObject("BattingGame");
                var game = go.AddComponent<BattingGame>();
                // The batting camera stands 5 m behind the plate at a height of 1.8 m and faces
                // +z. Its look-at target is 17 m out at the same height, towards the mound.
                var cam = Micro.Cam(go, "BattingCamera", new Vector3(0, 1.8f, -5), Quaternion.identity);
                game.m_camera = cam.gameObject.AddComponent<SmoothLookAtCamera>();
                game.m_camera.m_camera = cam;
                game.m_camera.m_target = Micro.At(cam.gameObject, "LookAt", new Vector3(0, 1.8f, 17)).transform;
                // Swings are traced on a plane 10 m in front of this camera.
                game.m_swingTracer = Micro.Tracer(go, cam);
                game.m_pitches = Enumerable.Range(0, 5).Select(i =>
                {
                    // Every index except 2 (Slider) and 3 (HighBall) is a strike. Batting pitches
                    // get no analyzer, line or tracer, only destroyed components that read as
                    // null.
                    var p = Micro.Pitch(go, i, i != 2 && i != 3);
                    (p.m_pathAnalyzer, p.m_lineRenderer, p.m_planeTracer) = (Micro.None<PathAnalyzer>(), Micro.None<LineRenderer>(), Micro.None<PlaneTracer>());
                    return p;
                }).ToList();
                // The swipe-speed thresholds run perfect 6, good 4, average 2.5.
                game.m_pitchDelay = 1f;
                (game.m_perfectSwipeSpeed, game.m_goodSwipeSpeed, game.m_averageSwipeSpeed) = (6f, 4f, 2.5f);
                return go;
            });
            EngineLoop.RegisterPrefab("PitchingGame", () =>
            {
                var go = new GameObject("PitchingGame");
                var game = go.AddComponent<PitchingGame>();
                // The pitching camera hangs 30 m above z = 8.15 and looks straight down.
                // LookRotation with Vector3.right as up puts +x, the first-base side, at the top
                // of the screen. The alternate camera stands 6 m behind the plate at a height of 3
                // m.
                game.m_camera = Micro.Cam(go, "PitchingCamera", new Vector3(0, 30, 8.15f), Quaternion.LookRotation(Vector3.down, Vector3.right));
                game.m_altCamera = Micro.Cam(go, "AltCamera", new Vector3(0, 3, -6), Quaternion.identity);
                // One tracer serves all five pitches and their analyzers, so they all trace on the
                // same plane under the overhead camera.
                var tracer = Micro.Tracer(go, game.m_camera);
                game.m_pitches = Enumerable.Range(0, 5).Select(i =>
                {
                    // All five pitches count as strikes here, unlike in the batting game.
                    var p = Micro.Pitch(go, i, true);
                    // Each analyzer's m_path is its own Pitch, and it uses the shared camera and
                    // tracer.
                    var analyzer = p.m_pathAnalyzer = p.gameObject.AddComponent<PathAnalyzer>();
                    (analyzer.m_camera, analyzer.m_path, analyzer.m_planeTracer) = (game.m_camera, p, tracer);
                    analyzer.m_pathDetectionSpherePrefab = Resources.Load<GameObject>("PathDetectionSphere");
                    (p.m_lineRenderer, p.m_planeTracer) = (p.gameObject.AddComponent<LineRenderer>(), tracer);
                    return p;
                }).ToList();
                (game.m_minTraceVarianceA, game.m_minTraceVarianceAA, game.m_minTraceVarianceAAA, game.m_minTraceVarianceCYVERA) = (0.012f, 0.01f, 0.008f, 0.006f);
                (game.m_maxTraceVarianceA, game.m_maxTraceVarianceAA, game.m_maxTraceVarianceAAA, game.m_maxTraceVarianceCYVERA) = (0.06f, 0.05f, 0.04f, 0.03f);
                (game.m_pitchTimeA, game.m_pitchTimeAA, game.m_pitchTimeAAA, game.m_pitchTimeCYVERA) = (3f, 2.5f, 2f, 1.5f);
                (game.m_lineThicknessA, game.m_lineThicknessAA, game.m_lineThicknessAAA, game.m_lineThicknessCYVERA) = (1f, 0.9f, 0.8f, 0.7f);
                // The tuples above give each tunable one value per level, A, AA, AAA, CYVERA. The
                // trace-variance band narrows from 0.012 to 0.06 down to 0.006 to 0.03, the pitch
                // time drops from 3 to 1.5, and the line thins from 1 to 0.7.
                return go;
            });
            EngineLoop.RegisterPrefab("CatchingGame", () =>
            {
                var go = new GameObject("CatchingGame");
                var game = go.AddComponent<CatchingGame>();
                // The catching camera looks straight down (a 90° pitch) from 35 m above z = 16.
                game.m_camera = Micro.Cam(go, "CatchingCamera", new Vector3(0, 35, 16), Quaternion.Euler(90, 0, 0));
                game.m_targetCrosshair = Micro.Crosshair(go, "TargetCrosshair", out game.m_targetCrosshairMesh);
                (game.m_normalizedCameraLerpTime, game.m_autoPilotTime) = (0.5f, 0.25f);
                (game.m_popFlyArcHeight, game.m_popFlyTargetTimeFast, game.m_popFlyTargetTimeSlow) = (25f, 6f, 7f);
                (game.m_infieldArcHeight, game.m_infieldTargetTimeFast, game.m_infieldTargetTimeSlow) = (6f, 4f, 5f);
                (game.m_outfieldArcHeight, game.m_outfieldTargetTimeFast, game.m_outfieldTargetTimeSlow) = (15f, 6f, 7f);
                (game.m_deepOutfieldArcHeight, game.m_deepOutfieldTargetTimeFast, game.m_deepOutfieldTargetTimeSlow) = (20f, 7f, 8f);
                (game.m_perfectTimeThresholdA, game.m_perfectTimeThresholdAA, game.m_perfectTimeThresholdAAA, game.m_perfectTimeThresholdCYVERA) = (1f, 0.8f, 0.6f, 0.5f);
                // Each kind of hit gets an arc height plus a fast and a slow target time: pop
                // flies arc 25 m high over 6 to 7, and infield hits 6 m over 4 to 5. The
                // perfect-time threshold shrinks with level, from 1 at A to 0.5 at CYVERA.
                return go;
            });
            EngineLoop.RegisterPrefab("ThrowingGame", () =>
            {
                var go = new GameObject("ThrowingGame");
                var game = go.AddComponent<ThrowingGame>();
                // The game puts the camera 15 m beyond the ball towards the base, so the fielder shows near the bottom.
                game.m_camera = Micro.Cam(go, "ThrowingCamera", new Vector3(0, 45, 0), Quaternion.Euler(90, 0, 0));
                // Both arrows sit under one animated Arrows container. Each arrow's mesh renderer
                // is a child named "mesh".
                game.m_arrows = Child(go, "Arrows", typeof(Animation));
                Arrow MakeArrow(string name)
                {
                    var a = Child(game.m_arrows, name, typeof(Arrow), typeof(Animation));
                    Child<MeshRenderer>(a, "mesh");
                    return a.GetComponent<Arrow>();
                }
                (game.m_throwArrow, game.m_referenceArrow) = (MakeArrow("ThrowArrow"), MakeArrow("ReferenceArrow"));
                // The target and touch crosshairs are built the same way, and each hands back its
                // mesh renderer through out.
                game.m_targetCrosshair = Micro.Crosshair(go, "TargetCrosshair", out game.m_targetCrosshairMesh);
                game.m_touchCrosshair = Micro.Crosshair(go, "TouchCrosshair", out game.m_touchCrosshairMesh);
                (game.m_maxThrowDistance, game.m_maxDragLength, game.m_maxNormalisedArrowLength, game.m_maxNormalisedRefArrowLength, game.m_angleRemapRange) = (60f, 12f, 1f, 0.8f, 90f);
                (game.m_minLengthAccuracyA, game.m_minLengthAccuracyAA, game.m_minLengthAccuracyAAA, game.m_minLengthAccuracyCYVERA) = (0.7f, 0.75f, 0.8f, 0.85f);
                (game.m_minAngleAccuracyA, game.m_minAngleAccuracyAA, game.m_minAngleAccuracyAAA, game.m_minAngleAccuracyCYVERA) = (0.8f, 0.85f, 0.88f, 0.9f);
                // The tuples above set a maximum throw distance of 60 and a maximum drag length of
                // 12. Normalised arrow lengths are capped at 1 for the throw arrow and 0.8 for the
                // reference arrow, and angles remap over 90. The minimum length and angle
                // accuracies rise with level, from 0.7 and 0.8 at A to 0.85 and 0.9 at CYVERA.
                return go;
            });
        }

        /// <summary>The MicroGames scene: the screen and, beside it, the MicroGamesManager root with the field.</summary>
        static void BuildMicroGames(GameObject screen)
        {
            // The manager root is made at top level rather than under the screen. Any root left by
            // an earlier build is therefore destroyed at once, so only one MicroGamesManager
            // exists.
            var old = EngineLoop.FindAny("MicroGamesManager");
            if (old != null) UnityEngine.Object.DestroyImmediate(old);
            var hud = screen.GetComponent<MicroGames>();
            // The manager and the HUD point at each other. The manager's m_playmakerFSM and the
            // HUD's m_microGamesManagerFSM are the same PlayMakerFSM on the root.
            var root = new GameObject("MicroGamesManager", typeof(PlayMakerFSM));
            var mgr = hud.m_microGamesManager = root.AddComponent<MicroGamesManager>();
            (mgr.m_playmakerFSM, mgr.m_hud) = (hud.m_microGamesManagerFSM = root.GetComponent<PlayMakerFSM>(), hud);
            // The field camera sits 40 m up and 20 m behind the plate, pitched 45° down. Its
            // centre line therefore meets the ground at z = 20 (a 40 m drop means 40 m forward
            // from z = -20), next to the mound at 18.4.
            mgr.m_camera = Micro.Cam(root, "FieldCamera", new Vector3(0, 40, -20), Quaternion.Euler(45, 0, 0));
            // Sound is heard from the field camera's position.
            mgr.m_audioListener = mgr.m_camera.gameObject.AddComponent<AudioListener>();
            var field = mgr.m_gameObjects = Child(root, "Field");
            mgr.m_FieldPlane = Child(field, "FieldPlane", typeof(BoxCollider));
            // A 300 by 300 m box only 0.01 m thick makes the ground that serves as the players'
            // input plane.
            mgr.m_FieldPlane.GetComponent<BoxCollider>().size = new Vector3(300, 0.01f, 300);
            (mgr.m_runnerSpeedA, mgr.m_runnerSpeedAA, mgr.m_runnerSpeedAAA, mgr.m_runnerSpeedCYVERA) = (5f, 5.5f, 6f, 6.5f);
            // One blank 2 by 2 texture is made for each SkinTone name, in enum order, named
            // "Skintone" plus that name.
            mgr.m_skinTones = Enum.GetNames(typeof(SkinTone)).Select(n => new Texture2D(2, 2) { name = "Skintone" + n }).ToList();
            // Mark makes an empty object at ground height. The bases form a diamond with home and
            // second on the z axis: first at (19.4, 19.4), second at (0, 38.8), third at (-19.4,
            // 19.4), so each side is √(19.4² + 19.4²) ≈ 27.4 m. The zones that follow are trigger
            // spheres on the ground, with radius 2 for the catcher, 3 for the pitcher, 4 in the
            // infield and 6 in the outfield.
            Transform Mark(string name, float x, float z) => Micro.At(field, name, new Vector3(x, 0, z)).transform;
            (mgr.m_homePlateTransform, mgr.m_firstBaseTransform, mgr.m_SecondBaseTransform, mgr.m_thirdBaseTransform) =
                (Mark("HomePlate", 0, 0), Mark("FirstBase", 19.4f, 19.4f), Mark("SecondBase", 0, 38.8f), Mark("ThirdBase", -19.4f, 19.4f));
            (mgr.m_catcherTransform, mgr.m_moundTransform, mgr.m_shortStopTransform, mgr.m_BattersBox) =
                (Mark("CatcherSpot", 0, -1.5f), Mark("Mound", 0, 18.4f), Mark("ShortStopSpot", -10, 34), Mark("BattersBox", -0.8f, 0));
            (mgr.m_LeftFieldTransform, mgr.m_CenterFieldTransform, mgr.m_rightFieldTransform) = (Mark("LeftFieldSpot", -28, 62), Mark("CenterFieldSpot", 0, 75), Mark("RightFieldSpot", 28, 62));
            (mgr.m_catcherZone, mgr.m_pitcherZone) = (Micro.Zone(field, "CatcherZone", 0, -1, 2), Micro.Zone(field, "PitcherZone", 0, 16, 3));
            (mgr.m_farRightInfield, mgr.m_rightInfield, mgr.m_leftInfield, mgr.m_farLeftInfield) = (Micro.Zone(field, "FarRightInfield", 17, 25, 4),
                Micro.Zone(field, "RightInfield", 8, 33, 4), Micro.Zone(field, "LeftInfield", -8, 33, 4), Micro.Zone(field, "FarLeftInfield", -17, 25, 4));
            (mgr.m_leftField, mgr.m_deepLeftField, mgr.m_centerField) = (Micro.Zone(field, "ShallowLeftOutfield", -25, 55, 6),
                Micro.Zone(field, "DeepLeftOutfield", -35, 75, 6), Micro.Zone(field, "ShallowCenterOutfield", 0, 62, 6));
            (mgr.m_deepCenterField, mgr.m_rightField, mgr.m_deepRightField) = (Micro.Zone(field, "DeepCenterOutfield", 0, 88, 6),
                Micro.Zone(field, "ShallowRightOutfield", 25, 55, 6), Micro.Zone(field, "DeepRightOutfield", 35, 75, 6));
            // Nine fielders named by position, each a UnitPlayer on the field plane. Their
            // positions are not set here.
            foreach (var n in new[] { "Pitcher", "Catcher", "FirstBaseman", "SecondBaseman", "ThirdBaseman", "LeftFielder", "RightFielder", "CenterFielder", "ShortStop" })
                Micro.Player(field, n, mgr.m_FieldPlane);
            // The batter is the only player placed here, at (-0.8, 0, 0), the same spot as the
            // BattersBox mark.
            Micro.Player(field, "Batter", mgr.m_FieldPlane).transform.position = new Vector3(-0.8f, 0, 0);
            // Runners 0 to 3 are kept in list order.
            mgr.m_baseRunners = Enumerable.Range(0, 4).Select(i => Micro.Player(field, "Runner" + i, mgr.m_FieldPlane)).ToList();
            // The single strike zone is a trigger box centred at (0, 1, 0.5), 1.2 wide, 1.4 high
            // and 3 deep. It spans x from -0.6 to 0.6, y from 0.3 to 1.7 and z from -1 to 2, which
            // covers the pitch paths' node at z = 0.5.
            var zone = Micro.At(field, "StrikeZone_0", new Vector3(0, 1, 0.5f), typeof(BoxCollider)).GetComponent<BoxCollider>();
            (zone.size, zone.isTrigger) = (new Vector3(1.2f, 1.4f, 3f), true);
            mgr.m_strikeZones = new Collider[] { zone };
            // Five paths in Pitches order, matching the prefabs' Pitch children by index.
            mgr.m_pitchPaths = Enumerable.Range(0, 5).Select(i => Micro.Path(field, i)).ToList();
            mgr.m_playerIndicator = Child(field, "PlayerIndicator", typeof(MeshRenderer), typeof(Animation));
            // The ball stays outside the hidden field objects, so its Start runs with the scene.
            var ball = mgr.m_ball = Micro.At(root, "Ball", new Vector3(0, 1, 17), typeof(Ball)).GetComponent<Ball>();
            // The physical ball is a child placed at the ball's own position, with a 0.15 m
            // collider. Its kinematic Rigidbody is not moved by gravity or forces, and its
            // collision handler links back to the Ball.
            ball.m_physicalObject = Micro.At(ball.gameObject, "PhysicalBall", ball.transform.position, typeof(SphereCollider), typeof(Rigidbody), typeof(MeshRenderer), typeof(TrailRenderer), typeof(CollisionHandler));
            ball.m_physicalObject.GetComponent<SphereCollider>().radius = 0.15f;
            ball.m_physicalObject.GetComponent<Rigidbody>().isKinematic = true;
            ball.m_physicalObject.GetComponent<CollisionHandler>().m_ball = ball;
            // The shadow is a separate renderer under the ball root, not under the physical ball.
            ball.m_ballShadow = Child(ball.gameObject, "BallShadow", typeof(MeshRenderer));

            // The HUD's score labels and sprites are children of the Scoreboard object on the
            // screen.
            var board = hud.m_scoreboard = Child(screen, "Scoreboard");
            (hud.m_inningLabel, hud.m_countLabel) = (Micro.Label(board, "Inning"), Micro.Label(board, "Count"));
            (hud.m_awayScoreLabel, hud.m_homeScoreLabel) = (Micro.Label(board, "AwayScore"), Micro.Label(board, "HomeScore"));
            // Out dots are numbered from 1 (Out1 to Out3), while base sprites are numbered from 0
            // (Base0 to Base3).
            hud.m_outDots = Enumerable.Range(1, 3).Select(i => Child<UISprite>(board, "Out" + i)).ToArray();
            hud.m_baseSprites = Enumerable.Range(0, 4).Select(i => Child<UISprite>(board, "Base" + i)).ToList();
            // Each of the two feedback groups holds a label and a sliced sprite named
            // "Underscore", and the two sprites are told apart only by their parent.
            hud.m_feedback = Child(screen, "Feedback");
            (hud.m_feedbackLabel, hud.m_underscore) = (Micro.Label(hud.m_feedback, "FeedbackText"), Child<UISlicedSprite>(hud.m_feedback, "Underscore"));
            hud.m_secondaryFeedback = Child(screen, "SecondaryFeedback");
            (hud.m_secondaryFeedbackLabel, hud.m_secondaryUnderscore) = (Micro.Label(hud.m_secondaryFeedback, "FeedbackText2"), Child<UISlicedSprite>(hud.m_secondaryFeedback, "Underscore"));
            hud.m_debugPrintHUDLabel = Micro.Label(screen, "Debug");
            // The progress bar's slider is its child "Timer".
            hud.m_progressBar = Child<ProgressBar>(screen, "ProgressBar");
            hud.m_progressBar.m_uiSlider = Child<UISlider>(hud.m_progressBar.gameObject, "Timer");

            // The HUD and the manager share one TutorialManager under the screen.
            var tm = hud.m_tutorialManager = mgr.m_tutorialManager = Child<TutorialManager>(screen, "TutorialManager");
            tm.m_menu = Child(tm.gameObject, "Menu");
            foreach (string b in new[] { "Batting", "Pitching", "Catching", "Throwing", "A_Advanced", "AA", "AAA", "CYVERA", "Quit" })
            {
                // Each menu entry is a label with a UIButtonMessage that calls "On" plus the entry
                // plus "BtnClicked" on the screen. The label text swaps underscores for spaces and
                // is uppercased, so "A_Advanced" reads "A ADVANCED" while its message stays
                // OnA_AdvancedBtnClicked.
                var button = Micro.Label(tm.m_menu, b + "Btn", b.Replace('_', ' ').ToUpper()).gameObject.AddComponent<UIButtonMessage>();
                (button.target, button.functionName) = (screen, "On" + b + "BtnClicked");
            }
            // The difficulty label starts on the A Advanced level.
            hud.m_tutorialDifficultyLabel = Micro.Label(tm.m_menu, "Difficulty", "Difficulty:\nA Advanced");
            // The info panel holds the instruction, continue and page labels that every tutorial
            // shares.
            tm.m_info = Child(tm.gameObject, "Info");
            (tm.m_topIntructions, tm.m_bottomInstructions, tm.m_pageCount) = (Micro.Label(tm.m_info, "Instructions"), Micro.Label(tm.m_info, "Continue"), Micro.Label(tm.m_info, "Page"));
            // The arrow finger is animated and holds an Arrow child and a Finger sprite. The
            // Finger sprite is handed to the throwing tutorial below.
            tm.m_arrowFinger = Child(tm.m_info, "ArrowFinger", typeof(Animation));
            Child(tm.m_arrowFinger, "Arrow");
            var finger = Child<UISprite>(tm.m_arrowFinger, "Finger");
            // All tutorials share one line anchor, which has a trail renderer.
            var line = Child(tm.m_info, "LineAnchor", typeof(TrailRenderer));
            T Tutorial<T>(string name) where T : Tutorial
            {
                // Each tutorial is a child of the info panel and points at the manager's labels
                // and arrow finger rather than at its own.
                var t = Child<T>(tm.m_info, name);
                (t.m_topIntructions, t.m_bottomInstructions, t.m_pageCount, t.m_arrowFinger) = (tm.m_topIntructions, tm.m_bottomInstructions, tm.m_pageCount, tm.m_arrowFinger);
                t.Set("m_lineAnchor", line);
                // Every tutorial except batting gets three waypoints at 40·i and 20·i: (0, 0, 0),
                // (40, 20, 0) and (80, 40, 0).
                if (typeof(T) != typeof(BattingTutorial))
                    t.Set("waypoints", Enumerable.Range(0, 3).Select(i => Micro.At(t.gameObject, "Waypoint" + i, new Vector3(40 * i, 20 * i, 0)).transform).ToArray());
                // Tutorials start inactive.
                t.gameObject.SetActive(false);
                return t;
            }
            tm.m_battingTutorial = Tutorial<BattingTutorial>("BattingTutorial");
            tm.m_pitchingTutorial = Tutorial<PitchingTutorial>("PitchingTutorial");
            var catching = tm.m_catchingTutorial = Tutorial<CatchingTutorial>("CatchingTutorial");
            // The catching tutorial adds Star, Goal and GoalCircle children.
            catching.Set("star", Child(catching.gameObject, "Star")).Set("goal", Child(catching.gameObject, "Goal")).Set("goalCircle", Child<UISprite>(catching.gameObject, "GoalCircle"));
            var throwing = tm.m_throwingTutorial = Tutorial<ThrowingTutorial>("ThrowingTutorial");
            // The throwing tutorial reuses the arrow finger's Finger sprite and gets its own
            // ArrowFill sprite.
            throwing.Set("finger", finger).Set("arrowFill", Child<UISprite>(throwing.gameObject, "ArrowFill"));
        }
    }
}
