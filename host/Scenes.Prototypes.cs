// The batting prototype scenes (one per control scheme) and the pitching test scene: the objects their
// code looks up, placed so a pitch crosses the plate (z 0) in line with the reticule; no art.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Variant names in the order the scenes chain. Each "Batting" scene's ChangeScene loads
        /// the scene for the next name, and the last one, "Prototype", wraps back to "BattingAcc".
        /// Most names select the BallWith, BallTapManagerWith and GameManagerWith types with that
        /// suffix. "Prototype" instead uses the Reticule ball and tap manager and the plain
        /// GameManager.
        /// </summary>
        static readonly string[] s_batting = { "Acc", "AccWithTap", "Power", "Reticule", "ReticuleAndSwipe", "ReticuleAndTap", "Swipe", "SwipeWithDirection", "SwipeWithDrag", "Prototype" };

        /// <summary>Inspector values (none are in the repository): pitch from z 15 at 6 a second, hit window z 0.6..5.7, bands over -1..1.</summary>
        static readonly Dictionary<string, object> s_tunables = new Dictionary<string, object>
        {
            ["m_vFastballForce"] = new Vector3(0, 0, -6), ["m_hitZoneMinThreshold"] = 0.04f, ["m_hitZoneMaxThreshold"] = 0.38f,
            ["m_grounderMinThreshold"] = -1f, ["m_grounderMaxThreshold"] = -0.5f, ["m_grounderPitch"] = 15f, ["m_grounderMagnitude"] = 20f,
            ["m_straightDriveMinThreshold"] = -0.5f, ["m_straightDriveMaxThreshold"] = -0.1f, ["m_straighDrivePitch"] = 0f, ["m_straighDriveMagnitude"] = 30f,
            ["m_sweetSpotMinThreshold"] = -0.1f, ["m_sweetSpotMaxThreshold"] = 0.1f, ["m_sweetSpotPitch"] = -15f, ["m_sweetSpotMagnitude"] = 40f,
            ["m_popFlyMinThreshold"] = 0.1f, ["m_popFlyMaxThreshold"] = 1.01f, ["m_popFlyPitch"] = -45f, ["m_popFlyMagnitude"] = 25f,
            ["m_maxHitYaw"] = 45f, ["m_resetOnCollideTime"] = 1f,
        };

        /// <summary>
        /// Registers one builder per batting variant, then the pitching test scene, then the path
        /// sphere prefab.
        /// </summary>
        static partial void RegisterPrototypes()
        {
            for (int i = 0; i < s_batting.Length; i++)
            {
                // v and next are declared inside the loop body, so each registered lambda captures
                // its own pair. For i = 9 the modulo gives index 0, so "BattingPrototype" leads on
                // to "BattingAcc".
                string v = s_batting[i], next = "Batting" + s_batting[(i + 1) % s_batting.Length];
                EngineLoop.RegisterScene("Batting" + v, () => BuildBatting(v, next));
            }
            EngineLoop.RegisterScene("PitchingTest", BuildPitchingTest);
            // A trigger sphere of radius 1 carrying a PathDetectionSphere. BuildPitchingTest
            // passes this name to Resources.Load for each PathAnalyzer's sphere prefab.
            EngineLoop.RegisterPrefab("ProtoPathSphere", () =>
            {
                var s = new GameObject("PathDetectionSphere", typeof(MeshRenderer), typeof(PathDetectionSphere));
                var c = s.AddComponent<SphereCollider>(); c.radius = 1; c.isTrigger = true;
                return s;
            });
        }

        /// <summary>
        /// Looks the type up by full name in the assembly that holds BattingPrototype.ChangeScene.
        /// Assembly.GetType returns null when no type has that name.
        /// </summary>
        static Type Proto(string name) => typeof(BattingPrototype.ChangeScene).Assembly.GetType("BattingPrototype." + name);

        /// <summary>
        /// Builds one batting variant from code. Objects go into known under the field names the
        /// prototype components use, and ProtoWire then fills each component's empty references
        /// from it. Anything a component needs must therefore be in known before that component's
        /// ProtoWire call.
        /// </summary>
        static void BuildBatting(string v, string nextScene)
        {
            var hud = new GameObject("Batting" + v);
            // The main camera sits 10 behind the plate at height 1, facing +z toward the pitcher.
            var known = new Dictionary<string, GameObject> { ["camera1"] = ProtoCamera(new Vector3(0, 1, -10), Quaternion.identity), ["hud"] = hud };
            known["camera1"].tag = "MainCamera";
            // These boxes carry only colliders. The ground's top face is at y 0, the backstop
            // spans z -25..-5, the fence spans z 80..100, and the hit target covers x -6..6, y
            // -2..18, z 60..66.
            ProtoBox("Ground", new Vector3(0, -5, 40), new Vector3(400, 10, 400));
            ProtoBox("Backstop", new Vector3(0, 0, -15), new Vector3(400, 400, 20));
            ProtoBox("Fence", new Vector3(0, 0, 90), new Vector3(400, 400, 20));
            // Stored under both spellings because components name the field either way.
            known["m_hitTarget"] = known["hitTarget"] = ProtoBox("HitTarget", new Vector3(0, 8, 63), new Vector3(12, 20, 6));
            var ball = known["m_ball"] = known["ball"] = new GameObject("Ball");
            // The ball starts 15 out, at x 0 and the reticule's height of 1. With gravity off, a
            // force along -z alone, as m_vFastballForce is, keeps it on that line until it reaches
            // the reticule at z 0.
            ball.transform.position = new Vector3(0, 1, 15);
            ball.AddComponent<SphereCollider>();
            ball.AddComponent<Rigidbody>().useGravity = false;
            known["m_batter"] = new GameObject("Batter");
            known["m_playerSkeleton"] = new GameObject("Skeleton", typeof(Animation));
            known["m_playerSkeleton"].transform.parent = known["m_batter"].transform;
            known["m_strikeZone"] = new GameObject("StrikeZone");
            known["m_reticule"] = ProtoShape("Reticule", new Vector3(0, 1, 0), new Vector3(1, 1, 0.1f));
            // The invisible reticule is a unit trigger box 3 behind the plate.
            known["m_reticuleInvisible"] = ProtoShape("ReticuleInvisible", new Vector3(0, 1, -3), Vector3.one);
            known["m_reticuleInvisible"].AddComponent<BoxCollider>().isTrigger = true;

            string family = v == "Prototype" ? "Reticule" : v;
            // If the ball component has a public tweakables field, the tunables go into a fresh
            // instance of that field's type; otherwise they go onto the component itself. A key
            // the target type lacks is skipped by the null-conditional call.
            Component b = ball.AddComponent(Proto("BallWith" + family));
            FieldInfo tw = b.GetType().GetField("tweakables");
            object tunables = tw == null ? b : Activator.CreateInstance(tw.FieldType);
            tw?.SetValue(b, tunables);
            foreach (var kv in s_tunables) tunables.GetType().GetField(kv.Key)?.SetValue(tunables, kv.Value);
            // That object then has its own references wired, as does every component added below.
            ProtoWire(tunables, known);
            ProtoWire(new GameObject("BallTapManager").AddComponent(Proto("BallTapManagerWith" + family)), known);
            Component manager = new GameObject("GameManager").AddComponent(Proto(v == "Prototype" ? "GameManager" : "GameManagerWith" + v));
            // The Reticule variants, Prototype and SwipeWithDrag wait 1 between throws; all the
            // others wait 3.
            manager.Set("m_throwDelaytime", v.StartsWith("Reticule") || v == "Prototype" || v == "SwipeWithDrag" ? 1f : 3f);
            ProtoWire(manager, known);
            // Power gives PlayerAnimationWithPower and SwipeWithDrag gives
            // PlayerAnimationWithDrag. ReticuleAndTap gives PlayerAnimationWithReticuleAndTap.
            // Every other variant gets the plain PlayerAnimation.
            string anim = v == "Power" ? "WithPower" : v == "SwipeWithDrag" ? "WithDrag" : v.StartsWith("ReticuleAnd") ? "With" + v : "";
            ProtoWire(known["m_batter"].AddComponent(Proto("PlayerAnimation" + anim)), known);
            ProtoWire(new GameObject("ChangeScene").AddComponent<BattingPrototype.ChangeScene>().Set("m_sceneName", nextScene), known);
            // Only four variants get a button. Power and Swipe get reset types on an object named
            // ResetButton; the two ReticuleAnd variants get switch-side types on an object named
            // SwitchSide.
            string button = v == "Power" ? "ResetButton" : v == "Swipe" ? "ResetButtonForSwipe" : v == "ReticuleAndSwipe" ? "SwitchSide" : v == "ReticuleAndTap" ? "SwitchSideWithTap" : null;
            if (button != null) ProtoWire(new GameObject(button.StartsWith("Reset") ? "ResetButton" : "SwitchSide").AddComponent(Proto(button)), known);
            // Swipe, SwipeWithDirection and SwipeWithDrag get a thin 40 by 40 trigger plane 2
            // behind the plate for their tracer.
            if (v.StartsWith("Swipe"))
            {
                var plane = ProtoBox("TracePlane", new Vector3(0, 1, -2), new Vector3(40, 40, 0.01f));
                plane.GetComponent<BoxCollider>().isTrigger = true;
                new GameObject("SwipeTracer").AddComponent<BattingPrototype.SwipeTracer>().m_tracePlane = plane;
            }
            // The readout also reports the hit target's x.
            AddReadout(hud, ball.GetComponent<Rigidbody>()).m_target = known["m_hitTarget"];
        }

        /// <summary>
        /// Builds the pitching test scene. It has two iTween paths from z 18 to the plate at z 0,
        /// each with its own Pitch, PathAnalyzer and PlaneTracer. One PitchThrower on the ball
        /// holds both pitches, and a side camera watches.
        /// </summary>
        static void BuildPitchingTest()
        {
            var hud = new GameObject("PitchingTest");
            new GameObject("PitchingTestScene").AddComponent<PitchingTestScene>();
            // The side camera stands 40 to the left at the paths' middle, z 9, and looks along +x,
            // so it sees each pitch's height and depth.
            GameObject side = ProtoCamera(new Vector3(-40, 1.2f, 9), Quaternion.LookRotation(Vector3.right));
            var known = new Dictionary<string, GameObject> { ["hud"] = hud };
            ProtoBox("Ground", new Vector3(0, -5, 40), new Vector3(400, 10, 400));
            // A catcher box just behind the plate.
            ProtoBox("Catcher", new Vector3(0, 1, -0.1f), new Vector3(2, 2, 0.2f));
            var pitches = new List<Pitch>();
            // Both paths share their start and end and differ only in the middle node's height. It
            // is 1.2 for the fastball and 2 for the curveball, which bows higher.
            foreach (var (name, middle) in new[] { ("FastBall", 1.2f), ("CurveBall", 2f) })
            {
                var go = known["m_" + name] = new GameObject(name);
                var path = go.AddComponent<iTweenPath>();
                path.pathName = name;
                path.nodes.AddRange(new[] { new Vector3(0, 1.5f, 18), new Vector3(0, middle, 9), new Vector3(0, 1, 0) });
                var pitch = go.AddComponent<Pitch>();
                var analyzer = new GameObject("PathAnalyzer").AddComponent<PathAnalyzer>();
                analyzer.transform.parent = go.transform;
                analyzer.m_camera = side.GetComponent<Camera>();
                analyzer.m_pathDetectionSpherePrefab = Resources.Load<GameObject>("ProtoPathSphere");
                var tracer = new GameObject("PlaneTracer").AddComponent<PlaneTracer>();
                tracer.transform.parent = go.transform;
                tracer.m_camera = analyzer.m_camera;
                // The trace plane is the vertical plane at x 0 that holds the paths, 60 long
                // around z 9 and 40 tall, set as a trigger facing the side camera.
                tracer.m_tracePlane = ProtoBox("TracePlane", new Vector3(0, 1, 9), new Vector3(0.01f, 40, 60));
                tracer.m_tracePlane.GetComponent<BoxCollider>().isTrigger = true;
                tracer.m_tracePlane.transform.parent = go.transform;
                // Pitch, analyzer and tracer are all linked to each other before SetPath receives
                // the path.
                pitch.m_pathAnalyzer = analyzer;
                analyzer.m_path = pitch;
                analyzer.m_planeTracer = tracer;
                pitch.m_planeTracer = tracer;
                pitch.SetPath(path);
                pitches.Add(pitch);
            }
            // A second key with a lowercase b, so a field spelled m_Curveball also finds the
            // curveball object.
            known["m_Curveball"] = known["m_CurveBall"];
            var ball = known["m_ball"] = new GameObject("PitchingBall", typeof(Rigidbody), typeof(PlayMakerFSM));
            ball.AddComponent<PitchThrower>().m_pitches = pitches.ToArray();
            // The ball starts on the paths' first node.
            ball.transform.position = new Vector3(0, 1.5f, 18);
            ball.AddComponent<SphereCollider>().radius = 0.2f;
            var pb = ball.AddComponent<PitchingBall>();
            // Gets the same tunables as the batting ball, then a wider hit window of 0.2..0.5
            // replaces 0.04..0.38.
            foreach (var kv in s_tunables) pb.GetType().GetField(kv.Key)?.SetValue(pb, kv.Value);
            pb.m_hitZoneMinThreshold = 0.2f; pb.m_hitZoneMaxThreshold = 0.5f;
            ProtoWire(pb, known);
            var manager = new GameObject("GameManager").AddComponent<GameManager>();
            // The front camera sits 5 behind the plate, and the manager holds it together with the
            // side camera.
            manager._cameras = new[] { ProtoCamera(new Vector3(0, 1.5f, -5), Quaternion.identity), side };
            ProtoWire(manager, known);
            // The readout names whichever of those cameras is active.
            AddReadout(hud, ball.GetComponent<Rigidbody>()).m_cameras = manager._cameras;
        }

        /// <summary>Fills the object's unset references as the scene file did: by field name from the
        /// known objects, else a new object named after the field (UI under the scene's label root).</summary>
        static void ProtoWire(object target, Dictionary<string, GameObject> known)
        {
            // Only public instance fields are considered.
            foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type t = f.FieldType;
                // Fields of other types, and references already set, are left alone. Comparing as
                // UnityEngine.Object uses Unity's equality, so a destroyed object counts as unset.
                if (!(t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) || f.GetValue(target) as UnityEngine.Object != null) continue;
                // A name not yet in known gets a new object. It is stored in known, so every later
                // field with that name, on any target, receives the same object.
                if (!known.TryGetValue(f.Name, out GameObject go))
                {
                    // Names ending in "Zone" get a visible shape; any other name becomes an empty
                    // object named without its "m_" prefix.
                    known[f.Name] = go = f.Name.EndsWith("Zone") ? ProtoShape(f.Name, Vector3.zero, Vector3.one) : new GameObject(f.Name.StartsWith("m_") ? f.Name.Substring(2) : f.Name);
                    bool ui = typeof(UIWidget).IsAssignableFrom(t) || t == typeof(UIPanel);
                    // Zones go under m_strikeZone, NGUI widgets and panels under hud, and
                    // everything else under m_ball. known must hold whichever key is used, or the
                    // indexer throws KeyNotFoundException.
                    go.transform.parent = (f.Name.EndsWith("Zone") ? known["m_strikeZone"] : ui ? known["hud"] : known["m_ball"]).transform;
                    if (f.Name.EndsWith("Zone"))
                    {
                        // Matching is case-sensitive on "Horizontal", "top" and "Right". A name
                        // with Horizontal and top but not Right lands at (-1.5, 4, 0) scaled 3 by
                        // 0.2. A vertical one with Right but not top lands at (3, -0.5, 0) scaled
                        // 0.2 by 3.
                        bool h = f.Name.Contains("Horizontal"), top = f.Name.Contains("top"), right = f.Name.Contains("Right");
                        go.transform.position = h ? new Vector3(right ? 1.5f : -1.5f, top ? 4 : -2, 0) : new Vector3(right ? 3 : -3, top ? 2.5f : -0.5f, 0);
                        go.transform.localScale = h ? new Vector3(3, 0.2f, 0.1f) : new Vector3(0.2f, 3, 0.1f);
                    }
                }
                // A Transform field gets the object's transform. Any other component type reuses
                // one already on the object or adds one, so two fields with the same name but
                // different component types share one object.
                f.SetValue(target, t == typeof(GameObject) ? go : t == typeof(Transform) ? go.transform : (object)(go.GetComponent(t) ?? go.AddComponent(t)));
            }
        }

        /// <summary>
        /// Collider only, sized through the collider rather than the scale, so nothing is drawn.
        /// </summary>
        static GameObject ProtoBox(string name, Vector3 at, Vector3 size)
        {
            var go = new GameObject(name);
            go.transform.position = at;
            go.AddComponent<BoxCollider>().size = size;
            return go;
        }

        /// <summary>
        /// Drawn through a MeshRenderer and scaled, with no collider.
        /// </summary>
        static GameObject ProtoShape(string name, Vector3 at, Vector3 scale)
        {
            var go = new GameObject(name, typeof(MeshRenderer));
            go.transform.position = at;
            go.transform.localScale = scale;
            return go;
        }

        static GameObject ProtoCamera(Vector3 at, Quaternion rotation)
        {
            // The name follows the rotation: identity gives "Camera", any other rotation gives
            // "SideCamera".
            var go = new GameObject(rotation == Quaternion.identity ? "Camera" : "SideCamera", typeof(Camera));
            go.transform.position = at;
            go.transform.rotation = rotation;
            return go;
        }

        static BallReadout AddReadout(GameObject hud, Rigidbody body)
        {
            // The label goes under the scene's hud root, and its BallReadout writes to it every
            // frame.
            var label = new GameObject("BallFlight").AddComponent<UILabel>();
            label.transform.parent = hud.transform;
            var r = label.gameObject.AddComponent<BallReadout>();
            r.m_body = body;
            return r;
        }
    }

    /// <summary>What the player sees of the ball on screen (and which camera shows it), as a label line.</summary>
    public class BallReadout : MonoBehaviour
    {
        /// <summary>
        /// Set by AddReadout; LateUpdate reads it every frame, so it must not be null.
        /// </summary>
        internal Rigidbody m_body;
        /// <summary>
        /// Empty by default, so the camera loop adds nothing when no cameras are given.
        /// </summary>
        internal GameObject[] m_cameras = new GameObject[0];
        internal GameObject m_target;

        void LateUpdate()
        {
            Vector3 p = m_body.transform.position, v = m_body.velocity;
            string text = string.Format("ball at z {0:0.0} x {1:0.0} y {2:0.0}, speed {3:0.0}", p.z, p.x, p.y, v.magnitude);
            // Angles are added only while the ball is moving, since both depend on dividing by the
            // speed. Up is asin(vy/|v|), and dir is atan2(vx, vz), so 0 is straight along +z and
            // positive is toward +x. For example, velocity (0, 3, 4) gives speed 5.0, up 37 deg,
            // dir 0 deg.
            if (v.magnitude > 0.01f) text += string.Format(", up {0:0} deg, dir {1:0} deg", Mathf.Asin(v.y / v.magnitude) * Mathf.Rad2Deg, Mathf.Atan2(v.x, v.z) * Mathf.Rad2Deg);
            // An inactive or absent target is left out of the line.
            if (m_target != null && m_target.activeSelf) text += string.Format(", target at x {0:0}", m_target.transform.position.x);
            foreach (GameObject c in m_cameras) if (c.activeSelf) text += ", camera " + c.name;
            GetComponent<UILabel>().text = text;
        }
    }

    /// <summary>The pitching test scene's bare MicroGamesManager object that Pitch looks up, made when the scene
    /// wakes (after its build), so its references get no placeholders.</summary>
    public class PitchingTestScene : MonoBehaviour
    {
        /// <summary>
        /// The manager is disabled as soon as it is added, so its per-frame updates do not run.
        /// </summary>
        void Awake() { new GameObject("MicroGamesManager").AddComponent<MicroGamesManager>().enabled = false; }
    }
}
