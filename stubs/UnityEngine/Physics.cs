// Stands in for the engine's physics and cameras: a small rigid-body step, sphere/box/capsule overlap and ray tests, trigger/collision messages, Camera projection.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        internal static readonly List<Collider> s_colliders = new List<Collider>();
        internal static readonly List<Rigidbody> s_bodies = new List<Rigidbody>();
        static readonly HashSet<(Collider, Collider)> s_ignored = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> s_contacts = new HashSet<(Collider, Collider)>();
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        public const int DefaultRaycastLayers = ~4, AllLayers = -1, IgnoreRaycastLayer = 4;
        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (ignore) { s_ignored.Add((a, b)); s_ignored.Add((b, a)); } else { s_ignored.Remove((a, b)); s_ignored.Remove((b, a)); }
        }
        static IEnumerable<Collider> Live(int mask) => s_colliders.Where(c => c.Active && (mask & (1 << c.gameObject.layer)) != 0).ToList();
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hit = default; bool any = false;
            // A ray that starts inside a sphere or box still hits here, because the shape tests
            // fall back to the exit distance. Unity's Raycast does not detect a collider that
            // contains the ray's origin.
            foreach (var c in Live(layerMask)) if (c.Raycast(ray, out var h, distance) && (!any || h.distance < hit.distance)) { hit = h; any = true; }
            return any;
        }
        public static bool Raycast(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Raycast(ray, out _, distance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Raycast(new Ray(origin, direction), out hit, distance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Raycast(new Ray(origin, direction), out _, distance, layerMask);
        public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var l = new List<RaycastHit>();
            foreach (var c in Live(layerMask)) if (c.Raycast(ray, out var h, distance)) l.Add(h);
            return l.OrderBy(h => h.distance).ToArray();
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) =>
            Live(layerMask).Where(c => (c.ClosestPoint(position) - position).magnitude <= radius).ToArray();

        internal static void Reset() { s_colliders.Clear(); s_bodies.Clear(); s_ignored.Clear(); s_contacts.Clear(); }

        internal static void Step(float dt)
        {
            s_colliders.RemoveAll(c => c.m_destroyed);
            s_bodies.RemoveAll(b => b.m_destroyed);
            foreach (var b in s_bodies) if (b.gameObject.activeInHierarchy && !b.isKinematic && !b.m_sleeping)
                {
                    if (b.useGravity) b.velocity += gravity * dt;
                    if (b.drag > 0) b.velocity *= 1f / (1f + b.drag * dt);
                    b.transform.position += b.velocity * dt;
                }
            var now = new HashSet<(Collider, Collider)>();
            var movers = s_colliders.Where(c => c.Active && (c.attachedRigidbody != null || c is CharacterController)).ToList();
            foreach (var a in movers)
                foreach (var b in s_colliders)
                {
                    if (a == b || !b.Active || now.Contains((b, a)) || s_ignored.Contains((a, b))) continue;
                    if (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody) continue;
                    if (!Overlap(a, b, out var normal, out var depth)) continue;
                    now.Add((a, b));
                    if (!a.isTrigger && !b.isTrigger) Resolve(a, normal, depth);
                }
            foreach (var p in now) if (!s_contacts.Contains(p)) Notify(p.Item1, p.Item2, "Enter");
            foreach (var p in s_contacts) if (!now.Contains(p) && !p.Item1.m_destroyed && !p.Item2.m_destroyed) Notify(p.Item1, p.Item2, "Exit");
            s_contacts = now;
        }

        static bool Overlap(Collider a, Collider b, out Vector3 normal, out float depth)
        {
            depth = 0;
            if (a.Radius <= 0 && b.Radius <= 0) { normal = (a.Center - b.Center).normalized; return a.bounds.Intersects(b.bounds); }
            Collider s = a.Radius > 0 ? a : b, o = s == a ? b : a;
            var core = s is CapsuleCollider cap ? cap.SegmentPoint(o.ClosestPoint(s.Center)) : s.Center;
            var d = core - o.ClosestPoint(core);
            normal = (d.sqrMagnitude > 1e-10f ? d.normalized : o is BoxCollider box ? box.ExitNormal(core) : (core - o.Center).normalized) * (s == a ? 1 : -1);
            depth = s.Radius - d.magnitude;
            return depth >= 0;
        }

        static void Resolve(Collider a, Vector3 n, float depth)
        {
            var body = a.attachedRigidbody;
            if (body == null || body.isKinematic || n.sqrMagnitude < 1e-10f) return;
            var vn = Vector3.Dot(body.velocity, n);
            if (vn < 0) body.velocity -= n * vn * (1 + (a.material?.bounciness ?? 0));
            if (depth > 0) body.transform.position += n * depth;
        }

        static void Notify(Collider a, Collider b, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                var target = self.attachedRigidbody != null ? self.attachedRigidbody.gameObject : self.gameObject;
                object arg = trigger ? other : new Collision { collider = other, rigidbody = other.attachedRigidbody, relativeVelocity = (a.attachedRigidbody?.velocity ?? Vector3.zero) - (b.attachedRigidbody?.velocity ?? Vector3.zero) };
                EngineLoop.Send(self.gameObject, (trigger ? "OnTrigger" : "OnCollision") + phase, arg, true, SendMessageOptions.DontRequireReceiver);
                if (target != self.gameObject) EngineLoop.Send(target, (trigger ? "OnTrigger" : "OnCollision") + phase, arg, true, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        /// <summary>
        /// In this stub this is always the collider's own transform. Unity returns the attached
        /// rigidbody's transform when there is one.
        /// </summary>
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
    }
    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider thisCollider { get; set; }
        public Collider otherCollider { get; set; }
    }
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public GameObject gameObject => collider?.gameObject;
        public Transform transform => collider?.transform;
        /// <summary>
        /// Gives one contact at the hit collider's transform position, with a zero normal and no
        /// thisCollider. Unity reports the real contact points and normals.
        /// </summary>
        public ContactPoint[] contacts => new[] { new ContactPoint { point = collider.transform.position, otherCollider = collider } };
    }

    public class PhysicMaterial : Object { public float bounciness { get; set; } public float dynamicFriction { get; set; } public float staticFriction { get; set; } }

    public class Rigidbody : Component
    {
        internal bool m_sleeping;
        Vector3 m_velocity;
        public Vector3 velocity { get => m_velocity; set { m_velocity = value; if (value != Vector3.zero) m_sleeping = false; } }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1;
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        /// <summary>
        /// Changes velocity at once, scaled by Time.fixedDeltaTime. Unity accumulates the force and
        /// applies it during the next physics step.
        /// </summary>
        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            m_sleeping = false;
            float dt = Time.fixedDeltaTime;
            velocity += mode switch { ForceMode.Force => f * (dt / mass), ForceMode.Acceleration => f * dt, ForceMode.Impulse => f / mass, _ => f };
        }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
        public void Sleep() { m_sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() => m_sleeping = false;
    }

    public abstract class Collider : Component
    {
        bool m_enabled = true;
        public bool enabled { get => m_enabled; set => m_enabled = value; }
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }
        public Rigidbody attachedRigidbody { get { for (var t = transform; t != null; t = t.parent) { var r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; } }
        internal bool Active => !m_destroyed && m_enabled && gameObject.activeInHierarchy;
        internal abstract Vector3 Center { get; }
        internal virtual float Radius => 0;
        internal abstract Vector3 ClosestPoint(Vector3 p);
        internal bool Contains(Vector3 p) => (ClosestPoint(p) - p).sqrMagnitude < 1e-8f;
        public virtual Bounds bounds => new Bounds(Center, Vector3.one * (2 * Radius));
        internal abstract bool RayTest(Ray ray, out float t, out Vector3 normal);
        public bool Raycast(Ray ray, out RaycastHit hit, float distance)
        {
            hit = default;
            if (!Active || !RayTest(ray, out var t, out var n) || t > distance) return false;
            hit = new RaycastHit { point = ray.GetPoint(t), normal = n, distance = t, collider = this };
            return true;
        }
        protected static float Max(Vector3 s) => Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
        protected static bool SphereRay(Ray ray, Vector3 c, float r, out float t, out Vector3 n)
        {
            var oc = ray.origin - c; var b = Vector3.Dot(oc, ray.direction); var q = oc.sqrMagnitude - r * r; var disc = b * b - q;
            t = 0; n = Vector3.zero;
            if (disc < 0) return false;
            var s = Mathf.Sqrt(disc); t = -b - s; if (t < 0) t = -b + s;
            if (t < 0) return false;
            n = (ray.GetPoint(t) - c).normalized; return true;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; }
        internal override Vector3 Center => transform.TransformPoint(center);
        internal override float Radius => radius * Max(transform.lossyScale);
        internal override Vector3 ClosestPoint(Vector3 p) { var d = p - Center; return d.magnitude <= Radius ? p : Center + d.normalized * Radius; }
        internal override bool RayTest(Ray ray, out float t, out Vector3 n) => SphereRay(ray, Center, Radius, out t, out n);
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
        public Vector3 extents { get => size * 0.5f; set => size = value * 2; }
        internal override Vector3 Center => transform.TransformPoint(center);
        internal Vector3 ExitNormal(Vector3 p)
        {
            var l = transform.InverseTransformPoint(p) - center; var e = size * 0.5f; int axis = 0;
            for (int i = 1; i < 3; i++) if (e[i] - Mathf.Abs(l[i]) < e[axis] - Mathf.Abs(l[axis])) axis = i;
            var n = Vector3.zero; n[axis] = l[axis] < 0 ? -1 : 1;
            return transform.TransformDirection(n).normalized;
        }
        internal override Vector3 ClosestPoint(Vector3 p)
        {
            var l = transform.InverseTransformPoint(p) - center; var e = size * 0.5f;
            return transform.TransformPoint(center + new Vector3(Mathf.Clamp(l.x, -e.x, e.x), Mathf.Clamp(l.y, -e.y, e.y), Mathf.Clamp(l.z, -e.z, e.z)));
        }
        public override Bounds bounds
        {
            get
            {
                var b = new Bounds(Center, Vector3.zero); var e = size * 0.5f;
                for (int i = 0; i < 8; i++) b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return b;
            }
        }
        internal override bool RayTest(Ray ray, out float t, out Vector3 n)
        {
            var o = transform.InverseTransformPoint(ray.origin) - center; var d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            var e = size * 0.5f; float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = 0; t = 0; n = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-9f) { if (o[i] < -e[i] || o[i] > e[i]) return false; continue; }
                float t1 = (-e[i] - o[i]) / d[i], t2 = (e[i] - o[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tmin) { tmin = t1; axis = i; }
                tmax = Mathf.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (tmax < 0) return false;
            t = tmin >= 0 ? tmin : tmax;
            var ln = Vector3.zero; ln[axis] = -Mathf.Sign(d[axis]);
            n = transform.TransformDirection(ln).normalized;
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2;
        public int direction { get; set; } = 1;
        public Vector3 center { get; set; }
        internal override Vector3 Center => transform.TransformPoint(center);
        internal override float Radius => radius * Max(transform.lossyScale);
        internal (Vector3, Vector3) Segment()
        {
            var axis = Vector3.zero; axis[direction] = Mathf.Max(0, height / 2 - radius);
            return (transform.TransformPoint(center - axis), transform.TransformPoint(center + axis));
        }
        internal Vector3 SegmentPoint(Vector3 p)
        {
            var (a, b) = Segment(); var ab = b - a; var l = ab.sqrMagnitude;
            return l < 1e-10f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
        }
        internal override Vector3 ClosestPoint(Vector3 p) { var s = SegmentPoint(p); var d = p - s; return d.magnitude <= Radius ? p : s + d.normalized * Radius; }
        internal override bool RayTest(Ray ray, out float t, out Vector3 n)
        {
            var best = float.PositiveInfinity; n = Vector3.zero;
            // Approximates the capsule with nine spheres spaced along its segment, so rays can
            // slip between them near the surface. Unity tests the capsule exactly.
            for (int i = 0; i <= 8; i++)
            {
                var (a, b) = Segment();
                if (SphereRay(ray, Vector3.Lerp(a, b, i / 8f), Radius, out var ti, out var ni) && ti < best) { best = ti; n = ni; }
            }
            t = best; return best < float.PositiveInfinity;
        }
    }


    public class CharacterController : CapsuleCollider
    {
        /// <summary>
        /// Never becomes false in this stub. Unity reports whether the last move touched ground.
        /// </summary>
        public bool isGrounded { get; private set; } = true;
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }
        /// <summary>
        /// Teleports by the full motion, ignoring every collider, and always returns None. Unity's
        /// Move stops at obstacles and reports which sides were hit.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            velocity = Time.deltaTime > 0 ? motion / Time.deltaTime : Vector3.zero;
            return collisionFlags = CollisionFlags.None;
        }
        /// <summary>
        /// Drops the vertical component, adds no gravity and always returns true. Unity's
        /// SimpleMove applies gravity and returns the real grounded state.
        /// </summary>
        public bool SimpleMove(Vector3 speed)
        {
            Move(new Vector3(speed.x, 0, speed.z) * Time.deltaTime);
            return isGrounded = true;
        }
    }


    public class Camera : Behaviour
    {
        internal static readonly List<Camera> s_all = new List<Camera>();
        public Camera() { s_all.Add(this); }
        public float fieldOfView { get; set; } = 60;
        public float fov { get => fieldOfView; set => fieldOfView = value; }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        public float depth { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        /// <summary>
        /// Assigning pixelRect or aspect is ignored here, and both are always derived from rect and
        /// Screen. In Unity, setting them takes effect.
        /// </summary>
        public Rect pixelRect { get => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); set { } }
        public float pixelWidth => pixelRect.width;
        public float pixelHeight => pixelRect.height;
        public float aspect { get => pixelHeight > 0 ? pixelWidth / pixelHeight : 1; set { } }
        /// <summary>
        /// If no camera carries the MainCamera tag, this still returns some other active camera.
        /// Unity returns null in that case.
        /// </summary>
        public static Camera main => s_all.Where(c => c.isActiveAndEnabled && !c.m_destroyed && !c.m_asset).OrderBy(c => c.tag == "MainCamera" ? 0 : 1).FirstOrDefault();
        public static Camera mainCamera => main;

        Vector3 ViewToLocal(Vector3 v)
        {
            float nx = v.x * 2 - 1, ny = v.y * 2 - 1;
            if (orthographic) return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, v.z);
            var th = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(nx * th * aspect * v.z, ny * th * v.z, v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v) => transform.position + transform.rotation * ViewToLocal(v);
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            if (orthographic) return new Vector3((l.x / (orthographicSize * aspect) + 1) / 2, (l.y / orthographicSize + 1) / 2, l.z);
            var th = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); var z = Mathf.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
            return new Vector3((l.x / (z * th * aspect) + 1) / 2, (l.y / (z * th) + 1) / 2, l.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) { var r = pixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }
        public Vector3 ViewportToScreenPoint(Vector3 v) { var r = pixelRect; return new Vector3(v.x * r.width + r.x, v.y * r.height + r.y, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        public Ray ViewportPointToRay(Vector3 v)
        {
            var near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)); var far = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane + 1));
            return new Ray(near, far - near);
        }
        public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(ScreenToViewportPoint(p));
    }
}
