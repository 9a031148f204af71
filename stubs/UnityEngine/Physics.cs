// Stand-in for the Unity engine's physics: enough for the scripts' own calls to reach
// their result. Raycasts hit the active colliders' world bounds; 2D trigger enter/exit messages go
// to overlapping Collider2D rectangles each frame; rigidbodies move under the forces applied.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        // The collider's box in local space; a MeshCollider's comes from the mesh.
        internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.one);
        public Bounds bounds
        {
            get
            {
                Bounds l = LocalBounds;
                Vector3 c = transform.TransformPoint(l.center);
                Vector3 e = l.extents, s = transform.lossyScale;
                Quaternion r = transform.rotation;
                // World box around the rotated, scaled local box.
                Vector3 ax = r * new Vector3(e.x * s.x, 0, 0), ay = r * new Vector3(0, e.y * s.y, 0), az = r * new Vector3(0, 0, e.z * s.z);
                Vector3 ext = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                                          Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                                          Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                return new Bounds(c, ext * 2);
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Bounds LocalBounds => new Bounds(center, size);
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public bool convex;
        internal override Bounds LocalBounds => sharedMesh != null ? sharedMesh.bounds : base.LocalBounds;
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool useGravity = true;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // A force acts over one physics step; an impulse changes the velocity at once.
            float scale = mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? 1f : Engine.FrameTime;
            // The velocity changes at once here; in Unity a force is held until the next physics
            // step, so velocity read right after AddForce still shows the old value.
            velocity += (mode == ForceMode.Acceleration || mode == ForceMode.VelocityChange ? force : force / mass) * scale;
            Physics.Track(this);
        }

        public Vector3 angularVelocity;
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            float scale = mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? 1f : Engine.FrameTime;
            angularVelocity += (mode == ForceMode.Acceleration || mode == ForceMode.VelocityChange ? torque : torque / mass) * scale;
            Physics.Track(this);
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 pos = transform.position;
            Vector3 dir = pos - explosionPosition;
            float dist = dir.magnitude;
            if (explosionRadius > 0 && dist > explosionRadius) return;
            float falloff = explosionRadius > 0 ? 1f - dist / explosionRadius : 1f;
            dir = dist > 1e-5f ? dir / dist : Vector3.up;
            dir = (dir + Vector3.up * upwardsModifier).normalized;
            AddForce(dir * explosionForce * falloff, mode);
        }

        internal void Integrate()
        {
            // Bodies move once a frame by Time.deltaTime here rather than on Unity's fixed physics
            // timestep, and nothing stops them at colliders.
            if (useGravity) velocity += Physics.gravity * Time.deltaTime;
            transform.position += velocity * Time.deltaTime;
            if (angularVelocity.sqrMagnitude > 0)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * Mathf.Rad2Deg * Time.deltaTime, angularVelocity) * transform.rotation;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly List<Rigidbody> _moving = new List<Rigidbody>();
        static int _hooked = -1;

        internal static void Track(Rigidbody body)
        {
            if (_hooked != Engine.Generation)
            {
                _hooked = Engine.Generation;
                _moving.Clear();
                Engine.AddFrameHook(Step);
            }
            // Only bodies that have been given a force or torque are stepped, so a body left alone
            // does not fall under gravity as it would in Unity.
            if (!_moving.Contains(body)) _moving.Add(body);
        }

        static void Step()
        {
            _moving.RemoveAll(b => b == null);
            foreach (var b in _moving.ToList()) if (b.gameObject.activeInHierarchy) b.Integrate();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default;
            var ray = new Ray(origin, direction);
            bool found = false;
            foreach (var go in Engine.AllSceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go._components.OfType<Collider>())
                {
                    // Triggers are never hit here; Unity's raycasts hit triggers by default, since
                    // Physics.queriesHitTriggers starts out true.
                    if (!c.enabled || c.isTrigger) continue;
                    Bounds b = c.bounds;
                    if (!b.IntersectRay(ray, out float d) || d > maxDistance || (found && d >= hitInfo.distance)) continue;
                    found = true;
                    hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = FaceNormal(b, ray.GetPoint(d)) };
                }
            }
            return found;
        }

        static Vector3 FaceNormal(Bounds b, Vector3 p)
        {
            Vector3 local = p - b.center, e = b.extents;
            float best = -1; int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                float r = e[i] > 1e-6f ? Math.Abs(local[i]) / e[i] : 0;
                if (r > best) { best = r; axis = i; }
            }
            var n = Vector3.zero;
            n[axis] = Math.Sign(local[axis]);
            return n;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal virtual Rect WorldRect => ((RectTransform)transform).WorldRect;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        // Left at zero, the box covers the object's RectTransform, as UI colliders are set up.
        public Vector2 size;
        internal override Rect WorldRect
        {
            get
            {
                if (size == Vector2.zero) return base.WorldRect;
                Vector3 s = transform.lossyScale, p = transform.position;
                float w = size.x * s.x, h = size.y * s.y;
                return new Rect(p.x + offset.x * s.x - w / 2, p.y + offset.y * s.y - h / 2, w, h);
            }
        }
    }

    public static class Physics2D
    {
        static readonly HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() => _touching.Clear();

        // Called once a frame: trigger enter/exit for pairs whose rectangles began or stopped overlapping.
        internal static void Step()
        {
            var active = Engine.AllSceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g._components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < active.Count; i++)
                for (int j = i + 1; j < active.Count; j++)
                {
                    Collider2D a = active[i], b = active[j];
                    // Pairs count here whether or not either object has a Rigidbody2D; Unity sends
                    // 2D trigger messages only when at least one of the two has one.
                    if ((a.isTrigger || b.isTrigger) && a.WorldRect.Overlaps(b.WorldRect))
                        now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                }
            foreach (var pair in _touching.Where(p => !now.Contains(p)).ToList())
            {
                _touching.Remove(pair);
                if (pair.Item1 != null && pair.Item2 != null) Notify(pair, "OnTriggerExit2D");
            }
            foreach (var pair in now.Where(p => !_touching.Contains(p)).ToList())
            {
                _touching.Add(pair);
                Notify(pair, "OnTriggerEnter2D");
            }
        }

        static void Notify((Collider2D a, Collider2D b) pair, string message)
        {
            foreach (var s in pair.a.GetComponents<MonoBehaviour>()) Engine.Send(s, message, pair.b);
            foreach (var s in pair.b.GetComponents<MonoBehaviour>()) Engine.Send(s, message, pair.a);
        }
    }
}
