// The micro games: the "MicroGames" screen (scoreboard, feedback, practice menu, first-play tutorials), the
// MicroGamesManager root beside it with the field (players, ball, bases, zones, strike zone, pitch paths), the
// "Stadium" scene it loads and the four game prefabs its state graph instantiates. Units are metres: home plate
// at the origin, the field towards +z, first base at +x.
using System;
using System.Linq;
using ObjectPersistence;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static readonly Vector3[][] s_pitchPaths =
        {
            new[] { new Vector3(0, 2, 17.5f), new Vector3(0, 1.6f, 9), new Vector3(0, 1.1f, 0.5f), new Vector3(0, 0.9f, -2.5f) },
            new[] { new Vector3(0, 2.2f, 17.5f), new Vector3(-1.5f, 2, 9), new Vector3(0.1f, 1, 0.5f), new Vector3(0.3f, 0.8f, -2.5f) },
            new[] { new Vector3(0, 2, 17.5f), new Vector3(0.8f, 1.6f, 9), new Vector3(1.6f, 1.1f, 0.5f), new Vector3(1.8f, 1, -2.5f) },
            new[] { new Vector3(0, 2, 17.5f), new Vector3(0, 2.4f, 9), new Vector3(0, 2.5f, 0.5f), new Vector3(0, 2.5f, -2.5f) },
            new[] { new Vector3(0, 2, 17.5f), new Vector3(1, 2, 9), new Vector3(0, 1, 0.5f), new Vector3(0, 0.8f, -2.5f) },
        };
        static readonly string[] s_pitchNames = { "FastBall", "CurveBall", "Slider", "HighBall", "ChangeUp" };

        /// <summary>A field the scene file left empty (a destroyed object reads as null, so no placeholder fills it).</summary>
        static T None<T>() where T : Component
        {
            var c = new GameObject("none").AddComponent<T>();
            UnityEngine.Object.DestroyImmediate(c.gameObject);
            return c;
        }

        static GameObject At(GameObject parent, string name, Vector3 pos, params Type[] components)
        {
            var go = Child(parent, name, components);
            go.transform.position = pos;
            return go;
        }

        static Camera Cam(GameObject parent, string name, Vector3 pos, Quaternion rot)
        {
            var cam = At(parent, name, pos, typeof(Camera)).GetComponent<Camera>();
            cam.transform.rotation = rot;
            return cam;
        }

        static UILabel Label(GameObject parent, string name, string text = "")
        {
            var l = Child<UILabel>(parent, name);
            l.text = text;
            return l;
        }

        static UnitPlayer Player(GameObject field, string name, Vector3 pos, GameObject plane)
        {
            var p = At(field, name, pos, typeof(UnitPlayer), typeof(Animator)).GetComponent<UnitPlayer>();
            p.m_inputPlane = plane;
            var handler = At(p.gameObject, "CatchCollider", pos, typeof(SphereCollider), typeof(UnitCollisionHandler)).GetComponent<UnitCollisionHandler>();
            handler.m_player = p;
            var catchZone = (SphereCollider)handler.collider;
            (catchZone.isTrigger, catchZone.center, catchZone.radius) = (true, Vector3.up, 0.35f);
            p.collisionHandler = handler;
            return p;
        }

        static SphereCollider Zone(GameObject field, string name, float x, float z, float radius)
        {
            var zone = At(field, name, new Vector3(x, 0, z), typeof(SphereCollider)).GetComponent<SphereCollider>();
            zone.radius = radius;
            zone.isTrigger = true;
            return zone;
        }

        static Pitch PitchObject(GameObject parent, int i, bool strike)
        {
            var p = Child<Pitch>(parent, s_pitchNames[i]);
            p.m_InStrikeZone = strike;
            p.m_throwTimeFast = 0.8f;
            p.m_throwTimeSlow = 0.9f;
            return p;
        }

        static GameObject Crosshair(GameObject parent, string name, out MeshRenderer mesh)
        {
            var go = Child(parent, name, typeof(MeshRenderer), typeof(Animation));
            mesh = Child<MeshRenderer>(go, "mesh");
            return go;
        }

        static partial void RegisterMicroGames()
        {
            Animator.Curves["release"] = ("throw", 0.5f, 0.7f);
            Animator.Curves["contact"] = ("swing", 0.08f, 0.35f);
            Animator.Curves["caught"] = ("catch", 0.2f, 0.4f);
            EngineLoop.RegisterScene("Stadium", () => new GameObject("Stadium") { tag = "TheStadium" });
            s_wiring["MicroGames"] = BuildMicroGames;

            EngineLoop.RegisterPrefab("PathDetectionSphere", () =>
            {
                var go = new GameObject("PathDetectionSphere", typeof(SphereCollider), typeof(MeshRenderer), typeof(PathDetectionSphere));
                go.GetComponent<SphereCollider>().radius = 0.8f;
                return go;
            });
            EngineLoop.RegisterPrefab("BattingGame", () =>
            {
                var go = new GameObject("BattingGame");
                var game = go.AddComponent<BattingGame>();
                var cam = Cam(go, "BattingCamera", new Vector3(0, 1.8f, -5), Quaternion.identity);
                game.m_camera = cam.gameObject.AddComponent<SmoothLookAtCamera>();
                game.m_camera.m_camera = cam;
                game.m_camera.m_target = At(cam.gameObject, "LookAt", new Vector3(0, 1.8f, 17)).transform;
                game.m_swingTracer = Tracer(go, cam);
                game.m_pitches = Enumerable.Range(0, 5).Select(i =>
                {
                    var p = PitchObject(go, i, i != 2 && i != 3);
                    p.m_pathAnalyzer = None<PathAnalyzer>();
                    p.m_lineRenderer = None<LineRenderer>();
                    p.m_planeTracer = None<PlaneTracer>();
                    return p;
                }).ToList();
                game.m_pitchDelay = 1f;
                game.m_maxPitchElementA = 2;
                game.m_perfectSwipeSpeed = 6f;
                game.m_goodSwipeSpeed = 4f;
                game.m_averageSwipeSpeed = 2.5f;
                return go;
            });
            EngineLoop.RegisterPrefab("PitchingGame", () =>
            {
                var go = new GameObject("PitchingGame");
                var game = go.AddComponent<PitchingGame>();
                game.m_camera = Cam(go, "PitchingCamera", new Vector3(0, 30, 8.15f), Quaternion.LookRotation(Vector3.down, Vector3.right));
                game.m_altCamera = Cam(go, "AltCamera", new Vector3(0, 3, -6), Quaternion.identity);
                var tracer = Tracer(go, game.m_camera);
                game.m_pitches = Enumerable.Range(0, 5).Select(i =>
                {
                    var p = PitchObject(go, i, true);
                    var analyzer = p.gameObject.AddComponent<PathAnalyzer>();
                    analyzer.m_camera = game.m_camera;
                    analyzer.m_path = p;
                    analyzer.m_planeTracer = tracer;
                    analyzer.m_pathDetectionSpherePrefab = Resources.Load<GameObject>("PathDetectionSphere");
                    p.m_pathAnalyzer = analyzer;
                    p.m_lineRenderer = p.gameObject.AddComponent<LineRenderer>();
                    p.m_planeTracer = tracer;
                    return p;
                }).ToList();
                float[] v = { 0.012f, 0.01f, 0.008f, 0.006f }, w = { 0.06f, 0.05f, 0.04f, 0.03f }, t = { 3f, 2.5f, 2f, 1.5f };
                foreach (Tier tier in Enum.GetValues(typeof(Tier)))
                {
                    string s = tier == Tier.A_Advanced ? "A" : tier.ToString();
                    game.GetType().GetField("m_minTraceVariance" + s).SetValue(game, v[(int)tier]);
                    game.GetType().GetField("m_maxTraceVariance" + s).SetValue(game, w[(int)tier]);
                    game.GetType().GetField("m_pitchTime" + s).SetValue(game, t[(int)tier]);
                    game.GetType().GetField("m_lineThickness" + s).SetValue(game, 1f);
                }
                return go;
            });
            EngineLoop.RegisterPrefab("CatchingGame", () =>
            {
                var go = new GameObject("CatchingGame");
                var game = go.AddComponent<CatchingGame>();
                game.m_camera = Cam(go, "CatchingCamera", new Vector3(0, 35, 16), Quaternion.Euler(90, 0, 0));
                game.m_targetCrosshair = Crosshair(go, "TargetCrosshair", out game.m_targetCrosshairMesh);
                game.m_normalizedCameraLerpTime = 0.5f;
                game.m_autoPilotTime = 0.25f;
                (game.m_popFlyArcHeight, game.m_popFlyTargetTimeFast, game.m_popFlyTargetTimeSlow) = (25f, 6f, 7f);
                (game.m_infieldArcHeight, game.m_infieldTargetTimeFast, game.m_infieldTargetTimeSlow) = (6f, 4f, 5f);
                (game.m_outfieldArcHeight, game.m_outfieldTargetTimeFast, game.m_outfieldTargetTimeSlow) = (15f, 6f, 7f);
                (game.m_deepOutfieldArcHeight, game.m_deepOutfieldTargetTimeFast, game.m_deepOutfieldTargetTimeSlow) = (20f, 7f, 8f);
                (game.m_perfectTimeThresholdA, game.m_perfectTimeThresholdAA, game.m_perfectTimeThresholdAAA, game.m_perfectTimeThresholdCYVERA) = (1f, 0.8f, 0.6f, 0.5f);
                return go;
            });
            EngineLoop.RegisterPrefab("ThrowingGame", () =>
            {
                var go = new GameObject("ThrowingGame");
                var game = go.AddComponent<ThrowingGame>();
                game.m_camera = Cam(go, "ThrowingCamera", new Vector3(0, 45, 0), Quaternion.Euler(90, 0, 0));
                game.m_arrows = Child(go, "Arrows", typeof(Animation));
                Arrow MakeArrow(string name) { var a = Child<Arrow>(game.m_arrows, name); a.gameObject.AddComponent<Animation>(); Child<MeshRenderer>(a.gameObject, "mesh"); return a; }
                game.m_throwArrow = MakeArrow("ThrowArrow");
                game.m_referenceArrow = MakeArrow("ReferenceArrow");
                game.m_targetCrosshair = Crosshair(go, "TargetCrosshair", out game.m_targetCrosshairMesh);
                game.m_touchCrosshair = Crosshair(go, "TouchCrosshair", out game.m_touchCrosshairMesh);
                (game.m_maxThrowDistance, game.m_maxDragLength, game.m_maxNormalisedArrowLength, game.m_maxNormalisedRefArrowLength, game.m_angleRemapRange) = (60f, 12f, 1f, 0.8f, 90f);
                (game.m_minLengthAccuracyA, game.m_minLengthAccuracyAA, game.m_minLengthAccuracyAAA, game.m_minLengthAccuracyCYVERA) = (0.7f, 0.75f, 0.8f, 0.85f);
                (game.m_minAngleAccuracyA, game.m_minAngleAccuracyAA, game.m_minAngleAccuracyAAA, game.m_minAngleAccuracyCYVERA) = (0.8f, 0.85f, 0.88f, 0.9f);
                return go;
            });
        }

        static PlaneTracer Tracer(GameObject parent, Camera cam)
        {
            var tracer = Child<PlaneTracer>(parent, "Tracer");
            tracer.m_camera = cam;
            tracer.m_trailRenderer = Child<TrailRenderer>(tracer.gameObject, "Trail");
            tracer.m_tracePlane = At(tracer.gameObject, "TracePlane", cam.transform.position + cam.transform.forward * 10, typeof(BoxCollider));
            tracer.m_tracePlane.transform.rotation = cam.transform.rotation;
            tracer.m_tracePlane.GetComponent<BoxCollider>().size = new Vector3(100, 100, 0.01f);
            return tracer;
        }

        /// <summary>The MicroGames scene: the screen and, beside it, the MicroGamesManager root with the field.</summary>
        static void BuildMicroGames(GameObject screen)
        {
            var old = EngineLoop.FindAny("MicroGamesManager");
            if (old != null) UnityEngine.Object.DestroyImmediate(old);
            var hud = screen.GetComponent<MicroGames>();
            var root = new GameObject("MicroGamesManager", typeof(PlayMakerFSM));
            var mgr = root.AddComponent<MicroGamesManager>();
            mgr.m_playmakerFSM = root.GetComponent<PlayMakerFSM>();
            mgr.m_hud = hud;
            mgr.m_camera = Cam(root, "FieldCamera", new Vector3(0, 40, -20), Quaternion.Euler(45, 0, 0));
            mgr.m_audioListener = mgr.m_camera.gameObject.AddComponent<AudioListener>();
            var field = mgr.m_gameObjects = Child(root, "Field");
            mgr.m_FieldPlane = At(field, "FieldPlane", Vector3.zero, typeof(BoxCollider));
            mgr.m_FieldPlane.GetComponent<BoxCollider>().size = new Vector3(300, 0.01f, 300);
            (mgr.m_runnerSpeedA, mgr.m_runnerSpeedAA, mgr.m_runnerSpeedAAA, mgr.m_runnerSpeedCYVERA) = (5f, 5.5f, 6f, 6.5f);
            mgr.m_skinTones = Enumerable.Range(0, Enum.GetValues(typeof(SkinTone)).Length).Select(i => new Texture2D(2, 2) { name = "Skintone" + i }).ToList();
            Transform Mark(string name, float x, float z) => At(field, name, new Vector3(x, 0, z)).transform;
            mgr.m_homePlateTransform = Mark("HomePlate", 0, 0);
            mgr.m_firstBaseTransform = Mark("FirstBase", 19.4f, 19.4f);
            mgr.m_SecondBaseTransform = Mark("SecondBase", 0, 38.8f);
            mgr.m_thirdBaseTransform = Mark("ThirdBase", -19.4f, 19.4f);
            mgr.m_catcherTransform = Mark("CatcherSpot", 0, -1.5f);
            mgr.m_moundTransform = Mark("Mound", 0, 18.4f);
            mgr.m_shortStopTransform = Mark("ShortStopSpot", -10, 34);
            mgr.m_LeftFieldTransform = Mark("LeftFieldSpot", -28, 62);
            mgr.m_CenterFieldTransform = Mark("CenterFieldSpot", 0, 75);
            mgr.m_rightFieldTransform = Mark("RightFieldSpot", 28, 62);
            mgr.m_BattersBox = Mark("BattersBox", -0.8f, 0);
            mgr.m_catcherZone = Zone(field, "CatcherZone", 0, -1, 2);
            mgr.m_pitcherZone = Zone(field, "PitcherZone", 0, 16, 3);
            mgr.m_farRightInfield = Zone(field, "FarRightInfield", 17, 25, 4);
            mgr.m_rightInfield = Zone(field, "RightInfield", 8, 33, 4);
            mgr.m_leftInfield = Zone(field, "LeftInfield", -8, 33, 4);
            mgr.m_farLeftInfield = Zone(field, "FarLeftInfield", -17, 25, 4);
            mgr.m_leftField = Zone(field, "ShallowLeftOutfield", -25, 55, 6);
            mgr.m_deepLeftField = Zone(field, "DeepLeftOutfield", -35, 75, 6);
            mgr.m_centerField = Zone(field, "ShallowCenterOutfield", 0, 62, 6);
            mgr.m_deepCenterField = Zone(field, "DeepCenterOutfield", 0, 88, 6);
            mgr.m_rightField = Zone(field, "ShallowRightOutfield", 25, 55, 6);
            mgr.m_deepRightField = Zone(field, "DeepRightOutfield", 35, 75, 6);
            foreach (var n in new[] { "Pitcher", "Catcher", "FirstBaseman", "SecondBaseman", "ThirdBaseman", "LeftFielder", "RightFielder", "CenterFielder", "ShortStop" })
                Player(field, n, Vector3.zero, mgr.m_FieldPlane);
            Player(field, "Batter", new Vector3(-0.8f, 0, 0), mgr.m_FieldPlane);
            mgr.m_baseRunners = Enumerable.Range(0, 4).Select(i => Player(field, "Runner" + i, Vector3.zero, mgr.m_FieldPlane)).ToList();
            var zone = At(field, "StrikeZone_0", new Vector3(0, 1, 0.5f), typeof(BoxCollider)).GetComponent<BoxCollider>();
            zone.size = new Vector3(1.2f, 1.4f, 3f);
            zone.isTrigger = true;
            mgr.m_strikeZones = new Collider[] { zone };
            mgr.m_pitchPaths = s_pitchPaths.Select((nodes, i) =>
            {
                var path = Child<iTweenPath>(field, "Path_" + s_pitchNames[i]);
                path.pathName = s_pitchNames[i];
                path.nodes = nodes.ToList();
                return path;
            }).ToList();
            mgr.m_playerIndicator = Child(field, "PlayerIndicator", typeof(MeshRenderer), typeof(Animation));
            var ball = mgr.m_ball = At(root, "Ball", new Vector3(0, 1, 17), typeof(Ball)).GetComponent<Ball>();
            ball.m_physicalObject = At(ball.gameObject, "PhysicalBall", ball.transform.position, typeof(SphereCollider), typeof(Rigidbody), typeof(MeshRenderer), typeof(TrailRenderer), typeof(CollisionHandler));
            ball.m_physicalObject.GetComponent<SphereCollider>().radius = 0.15f;
            ball.m_physicalObject.GetComponent<Rigidbody>().isKinematic = true;
            ball.m_physicalObject.GetComponent<CollisionHandler>().m_ball = ball;
            ball.m_ballShadow = Child(ball.gameObject, "BallShadow", typeof(MeshRenderer));

            // The screen: scoreboard, feedback, progress bar, practice menu and the tutorial overlays.
            var board = Child(screen, "Scoreboard");
            hud.m_scoreboard = board;
            hud.m_inningLabel = Label(board, "Inning");
            hud.m_countLabel = Label(board, "Count");
            hud.m_awayScoreLabel = Label(board, "AwayScore");
            hud.m_homeScoreLabel = Label(board, "HomeScore");
            hud.m_outDots = Enumerable.Range(1, 3).Select(i => Child<UISprite>(board, "Out" + i)).ToArray();
            hud.m_baseSprites = Enumerable.Range(0, 4).Select(i => Child<UISprite>(board, "Base" + i)).ToList();
            hud.m_feedback = Child(screen, "Feedback");
            hud.m_feedbackLabel = Label(hud.m_feedback, "FeedbackText");
            hud.m_underscore = Child<UISlicedSprite>(hud.m_feedback, "Underscore");
            hud.m_secondaryFeedback = Child(screen, "SecondaryFeedback");
            hud.m_secondaryFeedbackLabel = Label(hud.m_secondaryFeedback, "FeedbackText2");
            hud.m_secondaryUnderscore = Child<UISlicedSprite>(hud.m_secondaryFeedback, "Underscore");
            hud.m_debugPrintHUDLabel = Label(screen, "Debug");
            hud.m_progressBar = Child<ProgressBar>(screen, "ProgressBar");
            hud.m_progressBar.m_uiSlider = Child<UISlider>(hud.m_progressBar.gameObject, "Timer");
            hud.m_microGamesManager = mgr;
            hud.m_microGamesManagerFSM = mgr.m_playmakerFSM;
            var tm = hud.m_tutorialManager = mgr.m_tutorialManager = Child<TutorialManager>(screen, "TutorialManager");
            tm.m_menu = Child(tm.gameObject, "Menu");
            foreach (var (name, text) in new[] { ("Batting", "BATTING"), ("Pitching", "PITCHING"), ("Catching", "CATCHING"), ("Throwing", "THROWING"),
                         ("A_Advanced", "A ADVANCED"), ("AA", "AA"), ("AAA", "AAA"), ("CYVERA", "CYVERA"), ("Quit", "QUIT") })
            {
                var b = Label(tm.m_menu, name + "Btn", text).gameObject.AddComponent<UIButtonMessage>();
                b.target = screen;
                b.functionName = "On" + name + "BtnClicked";
            }
            hud.m_tutorialDifficultyLabel = Label(tm.m_menu, "Difficulty", "Difficulty:\nA Advanced");
            tm.m_info = Child(tm.gameObject, "Info");
            tm.m_topIntructions = Label(tm.m_info, "Instructions");
            tm.m_bottomInstructions = Label(tm.m_info, "Continue");
            tm.m_pageCount = Label(tm.m_info, "Page");
            tm.m_arrowFinger = Child(tm.m_info, "ArrowFinger", typeof(Animation));
            Child(tm.m_arrowFinger, "Arrow");
            var finger = Child<UISprite>(tm.m_arrowFinger, "Finger");
            var line = Child(tm.m_info, "LineAnchor", typeof(TrailRenderer));
            T Tutorial<T>(string name) where T : Tutorial
            {
                var t = Child<T>(tm.m_info, name);
                t.m_topIntructions = tm.m_topIntructions;
                t.m_bottomInstructions = tm.m_bottomInstructions;
                t.m_pageCount = tm.m_pageCount;
                t.m_arrowFinger = tm.m_arrowFinger;
                t.Set("m_lineAnchor", line);
                if (typeof(T) != typeof(BattingTutorial))
                    t.Set("waypoints", Enumerable.Range(0, 3).Select(i => At(t.gameObject, "Waypoint" + i, new Vector3(40 * i, 20 * i, 0)).transform).ToArray());
                t.gameObject.SetActive(false);
                return t;
            }
            tm.m_battingTutorial = Tutorial<BattingTutorial>("BattingTutorial");
            tm.m_pitchingTutorial = Tutorial<PitchingTutorial>("PitchingTutorial");
            var catching = tm.m_catchingTutorial = Tutorial<CatchingTutorial>("CatchingTutorial");
            catching.Set("star", Child(catching.gameObject, "Star")).Set("goal", Child(catching.gameObject, "Goal")).Set("goalCircle", Child<UISprite>(catching.gameObject, "GoalCircle"));
            tm.m_throwingTutorial = Tutorial<ThrowingTutorial>("ThrowingTutorial").Set("finger", finger);
            tm.m_throwingTutorial.Set("arrowFill", Child<UISprite>(tm.m_throwingTutorial.gameObject, "ArrowFill"));
        }
    }
}
