// Stand-in for Unity's 2D physics: Rigidbody2D (velocity, gravity, forces), axis-aligned BoxCollider2D,
// trigger-enter detection (every overlap counts as a trigger) and the Physics2D queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        [NonSerialized] public Vector2 velocity;
        public float gravityScale = 1f;
        [NonSerialized] internal Vector2 force;
        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            // Neither mode divides by a mass in this stub, so a body behaves as if its mass were
            // 1, unlike Unity, where Force adds f divided by mass as acceleration and Impulse
            // changes velocity by f divided by mass.
            if (mode == ForceMode2D.Impulse) velocity += f;
            else force += f;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        internal Rigidbody2D Body
        {
            get { for (var t = transform; t != null; t = t.parent) { var b = t.gameObject.GetComponent<Rigidbody2D>(); if (b != null) return b; } return null; }
        }
        internal abstract Vector2 HalfSize(Vector3 scale);
        internal void Box(out Vector2 min, out Vector2 max)
        {
            Vector3 p = transform.position, s = transform.lossyScale;
            var c = new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
            Vector2 h = HalfSize(s);
            min = c - h;
            max = c + h;
        }
        internal bool Counts(int mask) => enabled && !destroyed && go.Live && go.activeInHierarchy && (mask & (1 << go.layer)) != 0;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 HalfSize(Vector3 s) => new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        internal float fraction;
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        /// <summary>
        /// Here -1 includes every layer, the Ignore Raycast layer too, unlike Unity, whose
        /// DefaultRaycastLayers leaves the Ignore Raycast layer out.
        /// </summary>
        public const int DefaultRaycastLayers = -1;
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        static HashSet<(int, int)> touching = new HashSet<(int, int)>();

        /// <summary>A zero direction asks which collider holds the origin.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var d = direction.sqrMagnitude < 1e-12f ? Vector2.zero : direction.normalized * Math.Min(distance, 1e6f);
            var all = Cast(origin, d, layerMask, false);
            return all.Count > 0 ? all[0] : default;
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            var all = Cast(start, end - start, layerMask, false);
            return all.Count > 0 ? all[0] : default;
        }

        /// <summary>Every collider the segment crosses, nearest first.</summary>
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers) => Cast(start, end - start, layerMask, true).ToArray();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            var list = new List<Collider2D>();
            foreach (var c in Engine.colliders)
            {
                if (!c.Counts(layerMask)) continue;
                c.Box(out var min, out var max);
                float dx = Math.Max(min.x - point.x, Math.Max(0, point.x - max.x)), dy = Math.Max(min.y - point.y, Math.Max(0, point.y - max.y));
                if (dx * dx + dy * dy <= radius * radius) list.Add(c);
            }
            return list.ToArray();
        }

        static List<RaycastHit2D> Cast(Vector2 o, Vector2 d, int mask, bool all)
        {
            var hits = new List<(RaycastHit2D hit, float z, int order)>();
            int order = 0;
            foreach (var c in Engine.colliders)
            {
                order++;
                if (!c.Counts(mask)) continue;
                c.Box(out var min, out var max);
                if (!Segment(o, d, min, max, out float t)) continue;
                hits.Add((new RaycastHit2D { collider = c, fraction = t }, c.transform.position.z, order));
            }
            hits.Sort((a, b) => a.hit.fraction != b.hit.fraction ? a.hit.fraction.CompareTo(b.hit.fraction) : a.z != b.z ? a.z.CompareTo(b.z) : a.order.CompareTo(b.order));
            var result = new List<RaycastHit2D>();
            foreach (var h in hits) { result.Add(h.hit); if (!all) break; }
            return result;
        }

        /// <summary>Slab test of o + t*d, t in [0, 1], against the box; t is the entry (0 when o is inside).</summary>
        static bool Segment(Vector2 o, Vector2 d, Vector2 min, Vector2 max, out float t)
        {
            float t0 = 0f, t1 = 1f;
            t = 0f;
            if (!Slab(o.x, d.x, min.x, max.x, ref t0, ref t1) || !Slab(o.y, d.y, min.y, max.y, ref t0, ref t1)) return false;
            t = t0;
            return true;
        }
        static bool Slab(float o, float d, float min, float max, ref float t0, ref float t1)
        {
            if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
            float a = (min - o) / d, b = (max - o) / d;
            if (a > b) (a, b) = (b, a);
            t0 = Math.Max(t0, a);
            t1 = Math.Min(t1, b);
            return t0 <= t1;
        }

        internal static void Reset() { touching = new HashSet<(int, int)>(); }

        /// <summary>Moves the bodies, then sends OnTriggerEnter2D to both objects of every pair of colliders that
        /// began to overlap (one of them with a Rigidbody2D, not both on the same body).</summary>
        internal static void Step(float dt)
        {
            foreach (var b in Engine.bodies.ToArray())
            {
                if (b.destroyed || !b.go.Live || !b.go.activeInHierarchy) continue;
                b.velocity += (gravity * b.gravityScale + b.force) * dt;
                b.force = Vector2.zero;
                if (b.velocity.sqrMagnitude > 0f) b.transform.position += (Vector3)(b.velocity * dt);
            }
            var live = new List<(Collider2D c, Vector2 min, Vector2 max, Rigidbody2D body)>();
            foreach (var c in Engine.colliders)
                if (c.Counts(-1)) { c.Box(out var min, out var max); live.Add((c, min, max, c.Body)); }
            var now = new HashSet<(int, int)>();
            var enters = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    var a = live[i];
                    var b = live[j];
                    if (a.body == null && b.body == null || ReferenceEquals(a.body, b.body) || ReferenceEquals(a.c.go, b.c.go)) continue;
                    if (a.min.x >= b.max.x || b.min.x >= a.max.x || a.min.y >= b.max.y || b.min.y >= a.max.y) continue;
                    var key = a.c.id < b.c.id ? (a.c.id, b.c.id) : (b.c.id, a.c.id);
                    now.Add(key);
                    if (!touching.Contains(key)) enters.Add((a.c, b.c));
                }
            touching = now;
            foreach (var (a, b) in enters)
            {
                Trigger(a, b);
                Trigger(b, a);
            }
        }

        static void Trigger(Collider2D self, Collider2D other)
        {
            if (!self.Counts(-1)) return;
            Engine.SendAll(self.go, "OnTriggerEnter2D", other);
            var body = self.Body;
            if (body != null && !ReferenceEquals(body.go, self.go)) Engine.SendAll(body.go, "OnTriggerEnter2D", other);
        }
    }
}
