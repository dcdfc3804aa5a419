// Stands in for the engine's player loop: life cycle, messages, coroutines, Instantiate, Destroy, scene loading; EngineLoop is the driver the host and tests use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Every Step advances time by this fixed amount, so Time.deltaTime stays constant. In
        /// Unity, deltaTime varies with the real frame duration.
        /// </summary>
        public static float FrameTime = 1f / 30f;
        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool QuitRequested;
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<Component> s_ticking = new List<Component>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> s_invokes = new List<PendingInvoke>();
        static readonly List<(Object obj, float at)> s_destroyQueue = new List<(Object, float)>();
        static readonly List<Component> s_toFill = new List<Component>(), s_pendingAwake = new List<Component>();
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        internal static readonly List<string> s_sceneOrder = new List<string>();
        static readonly Dictionary<string, Func<GameObject>> s_prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> s_prefabCache = new Dictionary<string, GameObject>();
        static readonly List<(string name, bool additive, AsyncOperation op)> s_levelQueue = new List<(string, bool, AsyncOperation)>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> s_methods = new Dictionary<(Type, string, Type), MethodInfo>();
        internal static int s_assetBuild, s_placeholderDepth;
        static int s_building, s_defer;
        const int MaxPlaceholderDepth = 2;
        internal class PendingInvoke { public MonoBehaviour owner; public string method; public float at, repeat; }

        public static void RegisterScene(string name, Action builder) { if (!s_scenes.ContainsKey(name)) s_sceneOrder.Add(name); s_scenes[name] = builder; }
        public static void RegisterPrefab(string name, Func<GameObject> builder) { s_prefabs[name] = builder; s_prefabCache.Remove(name); }
        public static bool HasScene(string name) => s_scenes.ContainsKey(name);
        public static void LoadFirstScene() => LoadLevel(s_sceneOrder[0]);
        public static void LoadLevel(string name, bool additive = false) { s_levelQueue.Add((name, additive, null)); ProcessLevelLoads(); }
        public static IEnumerable<GameObject> Roots() => s_objects.Where(g => Object.Alive(g) && g.transform.parent == null).ToList();
        public static GameObject FindAny(string nameOrPath) => s_objects.FirstOrDefault(g => !g.m_destroyed && (g.name == nameOrPath || PathOf(g) == nameOrPath.TrimStart('/')));
        public static string PathOf(GameObject g) => g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;
        public static void SendToAll(string message, object arg = null)
        {
            foreach (var b in s_behaviours.ToList()) if (Ready(b)) CallMessage(b, message, arg, arg != null);
        }
        public static void SetPointer(float x, float y, bool down) => Input.s_pointerQueue.Enqueue((new Vector2(x, y), down));
        public static void PressKey(KeyCode key) => Input.s_keyQueue.Add(key);
        public static void SetAcceleration(Vector3 a) => Input.acceleration = a;
        public static void RunFor(float seconds) { for (int i = Mathf.CeilToInt(seconds / FrameTime - 1e-4f); i > 0; i--) Step(); }
        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            for (float t = 0; t <= maxSeconds; t += FrameTime) { if (done()) return true; Step(); }
            return done();
        }

        public static void Step()
        {
            ProcessLevelLoads();   // levels a host command queued between frames load at the end of that input's frame
            Time.Advance(FrameTime);
            Input.NextFrame();
            RunStarts();
            // FixedUpdate runs exactly once per Step, and Physics.Step takes the frame delta.
            // Unity instead runs FixedUpdate and physics zero or more times per frame on its own
            // fixed timestep. With the default FrameTime of 1/30 here, one frame means one fixed
            // step.
            ForEachReady("FixedUpdate");
            Physics.Step(Time.deltaTime);
            RunCoroutines(1);
            RunStarts();
            ForEachReady("Update");
            foreach (var inv in s_invokes.ToList())
            {
                if (!Object.Alive(inv.owner)) { s_invokes.Remove(inv); continue; }
                if (Time.time + 1e-5f < inv.at) continue;
                if (inv.repeat < 0) s_invokes.Remove(inv); else inv.at += Math.Max(inv.repeat, 1e-4f);
                CallMessage(inv.owner, inv.method, null, false);
            }
            RunCoroutines(0);
            foreach (var c in s_ticking.ToList()) if (Object.Alive(c) && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled)) c.EngineTick(Time.deltaTime);
            ForEachReady("LateUpdate");
            RunCoroutines(2);
            foreach (var d in s_destroyQueue.ToList()) if (d.at <= Time.time + 1e-5f) { s_destroyQueue.Remove(d); DestroyNow(d.obj); }
            ProcessLevelLoads();
            s_objects.RemoveAll(g => g.m_destroyed);
            s_behaviours.RemoveAll(b => b.m_destroyed);
            s_ticking.RemoveAll(b => b.m_destroyed);
        }

        public static void Reset()
        {
            foreach (var go in s_objects) { go.m_destroyed = true; foreach (var c in go.m_components) c.m_destroyed = true; }
            s_objects.Clear(); s_behaviours.Clear(); s_ticking.Clear(); s_coroutines.Clear(); s_invokes.Clear(); s_destroyQueue.Clear();
            s_toFill.Clear(); s_pendingAwake.Clear(); s_scenes.Clear(); s_sceneOrder.Clear(); s_prefabs.Clear(); s_prefabCache.Clear(); s_levelQueue.Clear();
            s_building = s_defer = s_assetBuild = s_placeholderDepth = 0;
            Errors.Clear(); QuitRequested = false;
            Time.Reset(); Input.Reset(); Physics.Reset(); PlayerPrefs.s_prefs = null; Resources.AssetLoaders.Clear(); Resources.s_cache.Clear(); Animator.Curves.Clear(); Application.s_level = ""; Camera.s_all.Clear();
        }

        static void ForEachReady(string message)
        {
            foreach (var b in s_behaviours.ToList()) if (Ready(b) && b.m_started) CallMessage(b, message, null, false);
        }
        static bool Ready(MonoBehaviour b) => !b.m_destroyed && b.m_awoken && b.enabled && b.gameObject.activeInHierarchy;
        static void RunStarts()
        {
            foreach (var b in s_behaviours.ToList()) if (Ready(b) && !b.m_started) { b.m_started = true; CallMessage(b, "Start", null, false); }
        }

        // ---- components and activation ----
        internal static Type FindType(string name) => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name) ?? a.GetType("UnityEngine." + name)).FirstOrDefault(t => t != null);

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == typeof(Transform) && go.transform != null) return go.transform;
            if (type == null || type.IsAbstract) { Debug.LogError($"Cannot add component {type}"); return null; }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (t != null && !t.IsAbstract && go.GetComponent(t) == null) AddComponent(go, t);
            Component.s_owner = go;
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) { Component.s_owner = null; LogException(e.InnerException); return null; }
            c.SetOwner(go);
            c.m_asset = go.m_asset;
            go.m_components.Add(c);
            if (c is Transform) return c;
            // Only components added while a build is open get filled, and only on objects
            // shallower than MaxPlaceholderDepth. Objects made directly in a frame keep whatever
            // their field initialisers gave them.
            if (s_building > 0 && go.m_depth < MaxPlaceholderDepth) { c.m_fill = true; s_toFill.Add(c); }
            if (go.m_asset) return c;
            if (c is MonoBehaviour mb) s_behaviours.Add(mb);
            if (c is Collider col) Physics.s_colliders.Add(col);
            if (c is Rigidbody rb) Physics.s_bodies.Add(rb);
            if (c is Animation || c is ParticleSystem) s_ticking.Add(c);
            if (go.activeInHierarchy) { if (s_defer > 0) s_pendingAwake.Add(c); else Awake(c); }
            return c;
        }

        internal static void Register(GameObject go) { if (!go.m_asset) s_objects.Add(go); }

        static void Awake(Component c)
        {
            if (c.m_awoken || c.m_destroyed) return;
            if (c.m_fill) Fill(c);
            c.m_awoken = true;
            c.OnActiveChanged(true);
            CallMessage(c, "Awake", null, false);
            if (c is Behaviour b && b.enabled && !c.m_destroyed && c.gameObject.activeInHierarchy) CallMessage(c, "OnEnable", null, false);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_active == value) return;
            bool was = go.activeInHierarchy;
            go.m_active = value;
            HierarchyChanged(go, was);
        }

        internal static void HierarchyChanged(GameObject go, bool was)
        {
            if (go.m_asset || go.m_destroyed) return;
            bool now = go.activeInHierarchy;
            if (!was && now) ActivateTree(go);
            else if (was && !now) DeactivateTree(go);
        }

        static void ActivateTree(GameObject go)
        {
            foreach (var c in go.m_components.ToList())
            {
                if (c.m_destroyed || !go.activeInHierarchy) continue;
                if (!c.m_awoken) { if (s_defer > 0) s_pendingAwake.Add(c); else Awake(c); }
                else { c.OnActiveChanged(true); if (c is Behaviour b && b.enabled) CallMessage(c, "OnEnable", null, false); }
            }
            foreach (var ch in go.transform.m_children.ToList()) if (ch.gameObject.m_active) ActivateTree(ch.gameObject);
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (var c in go.m_components.ToList())
            {
                if (c.m_destroyed || !c.m_awoken) continue;
                if (c is Behaviour b && b.enabled) CallMessage(c, "OnDisable", null, false);
                if (c is MonoBehaviour mb) StopCoroutines(mb, _ => true);
                c.OnActiveChanged(false);
            }
            foreach (var ch in go.transform.m_children.ToList()) if (ch.gameObject.m_active) DeactivateTree(ch.gameObject);
        }

        static void BeginBuild() { s_building++; s_defer++; }
        static void EndBuild()
        {
            if (s_defer == 1)
                while (s_toFill.Count > 0) { var l = s_toFill.ToList(); s_toFill.Clear(); foreach (var c in l) if (c.m_fill && !c.m_destroyed) Fill(c); }
            s_building--;
            if (--s_defer > 0) return;
            var p = s_pendingAwake.ToList(); s_pendingAwake.Clear();
            foreach (var c in p) if (!c.m_destroyed && !c.m_awoken && c.gameObject.activeInHierarchy) Awake(c);
        }

        // ---- serialized fields: placeholders and cloning ----
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t.Namespace != "UnityEngine"; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType)) yield return f;
        }
        static bool IsRef(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
        static bool IsPlainSerializable(Type t) => t.IsClass && !t.IsAbstract && t.IsSerializable && !(t.Namespace ?? "").StartsWith("System") && !typeof(Object).IsAssignableFrom(t) && t != typeof(string);

        /// <summary>
        /// Unset serialized strings, arrays, lists and plain serializable classes get empty values
        /// here, as Unity's deserialization would give them. Null references to objects and
        /// components are handled differently: they are replaced through Placeholder.
        /// </summary>
        static void Fill(Component c)
        {
            c.m_fill = false;
            foreach (var f in SerializedFields(c.GetType()))
            {
                var ft = f.FieldType; var v = f.GetValue(c);
                if (ft.IsArray && IsRef(ft.GetElementType()))
                {
                    if (v == null) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else { var a = (Array)v; for (int i = 0; i < a.Length; i++) if (!Object.Alive(a.GetValue(i) as Object)) a.SetValue(Placeholder(c, f.Name, ft.GetElementType()), i); }
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    if (v == null) f.SetValue(c, Activator.CreateInstance(ft));
                    else if (IsRef(ft.GetGenericArguments()[0])) { var l = (IList)v; for (int i = 0; i < l.Count; i++) if (!Object.Alive(l[i] as Object)) l[i] = Placeholder(c, f.Name, ft.GetGenericArguments()[0]); }
                }
                else if (v != null) continue;
                else if (ft == typeof(string)) f.SetValue(c, "");
                else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                else if (IsRef(ft)) f.SetValue(c, Placeholder(c, f.Name, ft));
                else if (IsPlainSerializable(ft)) try { f.SetValue(c, Activator.CreateInstance(ft, true)); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Unity leaves an unassigned serialized object reference null. This stub instead creates a
        /// child GameObject named after the field and fills the field with it, its Transform, or a
        /// new component of the field's type. Collider becomes BoxCollider and Renderer becomes
        /// MeshRenderer. Abstract types and the Component, Behaviour and MonoBehaviour bases stay
        /// null. Nesting stops at depth 2, so a placeholder's own placeholders are not filled
        /// further.
        /// </summary>
        static Object Placeholder(Component owner, string name, Type type)
        {
            if (type == typeof(Collider)) type = typeof(BoxCollider);
            else if (type == typeof(Renderer)) type = typeof(MeshRenderer);
            if (type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
            int depth = s_placeholderDepth, asset = s_assetBuild;
            s_placeholderDepth = owner.gameObject.m_depth + 1;
            if (owner.m_asset) s_assetBuild++;
            s_building++;
            try
            {
                var go = new GameObject(name);
                go.transform.SetParent(owner.transform, false);
                return type == typeof(GameObject) ? go : type == typeof(Transform) ? go.transform : (Object)go.AddComponent(type);
            }
            finally { s_building--; s_placeholderDepth = depth; s_assetBuild = asset; }
        }

        internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null) return original.CloneAsset();
            var map = new Dictionary<Object, Object>();
            BeginBuild();
            try
            {
                var root = CloneTree(srcGo, null, map);
                root.name = srcGo.name + "(Clone)";
                root.transform.localPosition = pos ?? srcGo.transform.position;
                root.transform.localRotation = rot ?? srcGo.transform.rotation;
                foreach (var kv in map.ToList()) if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)kv.Value, map);
            }
            finally { EndBuild(); }
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.m_active = src.m_active; go.m_depth = src.m_depth;
            map[src] = go; map[src.transform] = go.transform;
            go.transform.m_parent = parent; parent?.m_children.Add(go.transform);
            go.transform.localPosition = src.transform.localPosition; go.transform.localRotation = src.transform.localRotation; go.transform.localScale = src.transform.localScale;
            foreach (var c in src.m_components.ToList())
            {
                if (c is Transform || c.m_destroyed) continue;
                var nc = go.m_components.FirstOrDefault(x => x.GetType() == c.GetType() && !map.ContainsValue(x)) ?? AddComponent(go, c.GetType());
                if (nc != null) map[c] = nc;
            }
            foreach (var ch in src.transform.m_children.ToList()) if (!ch.m_destroyed) CloneTree(ch.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                if (t.Namespace != "UnityEngine") continue;
                if (t == typeof(MonoBehaviour)) continue;
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsInitOnly) { var v = f.GetValue(src); f.SetValue(dst, v is Object o && map.TryGetValue(o, out var m) ? m : v); }
            }
            foreach (var f in SerializedFields(src.GetType()))
                if (TryCopy(f.GetValue(src), map, 0, out var v)) f.SetValue(dst, v);
        }

        static bool TryCopy(object v, Dictionary<Object, Object> map, int depth, out object r)
        {
            r = v;
            switch (v)
            {
                case null: return true;
                case Object o: r = map.TryGetValue(o, out var m) ? m : o; return true;
                case string _: return true;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) if (TryCopy(a.GetValue(i), map, depth + 1, out var e)) na.SetValue(e, i);
                    r = na; return true;
            }
            var t = v.GetType();
            if (t.IsValueType) return true;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) nl.Add(TryCopy(x, map, depth + 1, out var e) ? e : null);
                r = nl; return true;
            }
            if (!IsPlainSerializable(t) || depth > 6) return false;
            try { r = Activator.CreateInstance(t, true); } catch (Exception) { r = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
            foreach (var f in SerializedFields(t)) if (TryCopy(f.GetValue(v), map, depth + 1, out var fv)) f.SetValue(r, fv);
            return true;
        }

        // ---- destroy ----
        internal static void Destroy(Object obj, float t)
        {
            if (Object.Alive(obj)) s_destroyQueue.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            switch (obj)
            {
                case GameObject go:
                    if (!go.m_asset && go.activeInHierarchy) DeactivateTree(go);
                    DestroyTree(go);
                    go.transform.m_parent?.m_children.Remove(go.transform);
                    go.transform.m_parent = null;
                    break;
                case Transform _: Debug.LogError("Destroying the transform component is not allowed."); break;
                case Component c:
                    if (c.m_awoken && c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) CallMessage(c, "OnDisable", null, false);
                    DestroyComponent(c);
                    c.gameObject.m_components.Remove(c);
                    break;
                default: obj.m_destroyed = true; break;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var ch in go.transform.m_children.ToList()) DestroyTree(ch.gameObject);
            foreach (var c in go.m_components.ToList()) DestroyComponent(c);
            go.m_destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb) { StopCoroutines(mb, _ => true); s_invokes.RemoveAll(i => i.owner == (object)mb); }
            if (c.m_awoken) CallMessage(c, "OnDestroy", null, false);
            c.m_destroyed = true;
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name, bool hasArg, Type argType)
        {
            var key = (type, name, hasArg ? argType ?? typeof(void) : null);
            if (s_methods.TryGetValue(key, out var found)) return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                var ms = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(m => m.Name == name && !m.IsGenericMethodDefinition).ToList();
                if (hasArg) found = ms.FirstOrDefault(m => m.GetParameters().Length == 1 && (argType == null ? !m.GetParameters()[0].ParameterType.IsValueType || Nullable.GetUnderlyingType(m.GetParameters()[0].ParameterType) != null : m.GetParameters()[0].ParameterType.IsAssignableFrom(argType)));
                found ??= ms.FirstOrDefault(m => m.GetParameters().Length == 0);
            }
            return s_methods[key] = found;
        }

        internal static bool Call(Component c, string name) => CallMessage(c, name, null, false);

        internal static bool CallMessage(Component c, string name, object arg, bool hasArg)
        {
            if (!(c is MonoBehaviour)) return false;
            var m = FindMethod(c.GetType(), name, hasArg, arg?.GetType());
            if (m == null) return false;
            try
            {
                var r = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (r is IEnumerator e) StartCoroutine((MonoBehaviour)c, e, name);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            catch (ArgumentException e) { LogException(e); }
            return true;
        }

        internal static bool Send(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options)
        {
            bool any = false;
            foreach (var c in go.m_components.ToList()) if (!c.m_destroyed) any |= CallMessage(c, name, arg, hasArg);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {name} has no receiver!");
            return any;
        }

        internal static void LogException(Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var c = new Coroutine { m_owner = owner, m_root = routine, m_method = method };
            if (routine == null || owner.m_asset || !owner.gameObject.activeInHierarchy)
            {
                if (routine != null) Debug.LogWarning($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                c.m_done = true; return c;
            }
            c.m_stack.Push(routine);
            s_coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (!c.m_done)
            {
                var top = c.m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); c.m_done = true; return; }
                if (c.m_done) return;
                if (!more) { c.m_stack.Pop(); if (c.m_stack.Count == 0) c.m_done = true; continue; }
                var y = top.Current;
                c.m_frame = Time.frameCount; c.m_phase = 0; c.m_ready = null;
                switch (y)
                {
                    case IEnumerator inner: c.m_stack.Push(inner); continue;
                    // The wait is measured against Time.time, which moves in whole FrameTime
                    // steps. With FrameTime at 1/30, WaitForSeconds(0.1f) resumes on the third
                    // Step after the yield. The 1e-5 slack absorbs float rounding.
                    case WaitForSeconds w: var at = Time.time + w.m_seconds; c.m_ready = () => Time.time + 1e-5f >= at; return;
                    case Coroutine co: c.m_ready = () => co.m_done; return;
                    case WaitForEndOfFrame _: c.m_phase = 2; return;
                    case WaitForFixedUpdate _: c.m_phase = 1; return;
                    case AsyncOperation op: c.m_ready = () => op.isDone; return;
                    case WWW www: c.m_ready = () => www.isDone; return;
                    default: return;
                }
            }
        }

        static void RunCoroutines(int phase)
        {
            foreach (var c in s_coroutines.ToList())
            {
                if (c.m_done) continue;
                if (c.m_owner.m_destroyed || !c.m_owner.gameObject.activeInHierarchy) { c.m_done = true; continue; }
                if (c.m_phase != phase || phase == 0 && c.m_frame >= Time.frameCount) continue;
                if (c.m_ready != null && !c.m_ready()) continue;
                Advance(c);
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in s_coroutines) if (c.m_owner == (object)owner && which(c)) c.m_done = true;
        }

        // ---- prefabs and levels ----
        internal static GameObject GetPrefab(string name)
        {
            if (s_prefabCache.TryGetValue(name, out var go) && Object.Alive(go)) return go;
            if (!s_prefabs.TryGetValue(name, out var f)) return null;
            s_assetBuild++; BeginBuild();
            try { go = f(); }
            catch (Exception e) { LogException(e); }
            finally { EndBuild(); s_assetBuild--; }
            return s_prefabCache[name] = go;
        }

        internal static AsyncOperation QueueLevel(string name, bool additive)
        {
            var op = new AsyncOperation();
            s_levelQueue.Add((name, additive, op));
            return op;
        }

        static void ProcessLevelLoads()
        {
            while (s_levelQueue.Count > 0)
            {
                var (name, additive, op) = s_levelQueue[0];
                s_levelQueue.RemoveAt(0);
                if (!s_scenes.TryGetValue(name, out var builder)) { Debug.LogError($"Level '{name}' couldn't be loaded because it has not been added to the build settings."); continue; }
                if (!additive)
                {
                    foreach (var root in Roots()) if (!root.m_keep) DestroyNow(root);
                    s_destroyQueue.RemoveAll(d => !Object.Alive(d.obj));
                    Application.s_level = name;
                }
                BeginBuild();
                try { builder(); }
                catch (Exception e) { LogException(e); }
                finally { EndBuild(); }
                if (op != null) op.isDone = true;
                int index = s_sceneOrder.IndexOf(name);
                foreach (var b in s_behaviours.ToList()) if (Ready(b)) CallMessage(b, "OnLevelWasLoaded", index, true);
            }
        }
    }
}
