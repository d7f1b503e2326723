// Stand-in for UnityEngine's 2D physics: colliders on rotated and scaled transforms, raycasts
// (nearest first, a ray that starts inside a collider hits it at its start, filtered by layer
// mask) and rigidbodies that move by their velocity and gravity. No collision solver.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> all = new List<Collider2D>();
        public Vector2 offset;
        public bool isTrigger;
        protected Collider2D() { all.Add(this); }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        public Bounds bounds
        {
            get
            {
                var pts = Outline();
                if (pts == null) { var (c, r) = Circle(); return new Bounds(c, new Vector3(2 * r, 2 * r, 0)); }
                var min = new Vector2(pts.Min(p => p.x), pts.Min(p => p.y));
                var max = new Vector2(pts.Max(p => p.x), pts.Max(p => p.y));
                return new Bounds((min + max) / 2, max - min);
            }
        }
        /// <summary>World outline, or null for a circle.</summary>
        internal abstract Vector2[] Outline();
        internal virtual (Vector2, float) Circle() => (Vector2.zero, 0);
        protected Vector2[] World(IEnumerable<Vector2> local) => local.Select(p => (Vector2)transform.TransformPoint(p + offset)).ToArray();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2[] Outline()
        {
            float x = size.x / 2, y = size.y / 2;
            return World(new[] { new Vector2(-x, -y), new Vector2(-x, y), new Vector2(x, y), new Vector2(x, -y) });
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        internal override Vector2[] Outline() => World(points);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2[] Outline() => null;
        internal override (Vector2, float) Circle()
        {
            var s = transform.lossyScale;
            return (transform.TransformPoint(offset), radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)));
        }
    }

    public class Rigidbody2D : Component
    {
        internal static readonly List<Rigidbody2D> all = new List<Rigidbody2D>();
        public Vector2 velocity;
        public bool isKinematic;
        public float gravityScale = 1;
        public bool simulated = true;
        public Rigidbody2D() { all.Add(this); }
        public void AddForce(Vector2 force) { velocity += force; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point, normal;
        public float distance, fraction;
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector2 gravity = new Vector2(0, -9.81f);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            all.RemoveAll(c => c.destroyed);
            foreach (var c in Collider2D.all)
            {
                if (!c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (Cast(c, origin, dir, out float t, out Vector2 n) && t <= distance)
                    hits.Add(new RaycastHit2D { collider = c, point = origin + dir * t, normal = n, distance = t, fraction = float.IsInfinity(distance) ? 0 : t / distance });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
        static List<Collider2D> all => Collider2D.all;

        static bool Cast(Collider2D c, Vector2 o, Vector2 d, out float t, out Vector2 n)
        {
            t = 0; n = -d;
            var pts = c.Outline();
            if (pts == null)
            {
                var (center, r) = c.Circle();
                var m = o - center;
                if (m.sqrMagnitude <= r * r) return true;
                float b = Vector2.Dot(m, d), cc = m.sqrMagnitude - r * r, disc = b * b - cc;
                if (b > 0 || disc < 0) return false;
                t = -b - (float)Math.Sqrt(disc);
                n = (o + d * t - center).normalized;
                return true;
            }
            if (pts.Length < 3) return false;
            if (Inside(pts, o)) return true;
            bool found = false;
            t = float.PositiveInfinity;
            for (int i = 0; i < pts.Length; i++)
            {
                Vector2 a = pts[i], e = pts[(i + 1) % pts.Length] - a;
                float den = d.x * e.y - d.y * e.x;
                if (Math.Abs(den) < 1e-9f) continue;
                var ao = a - o;
                float s = (ao.x * e.y - ao.y * e.x) / den, u = (ao.x * d.y - ao.y * d.x) / den;
                if (s < 0 || u < 0 || u > 1 || s >= t) continue;
                t = s; found = true;
                n = new Vector2(e.y, -e.x).normalized;
                if (Vector2.Dot(n, d) > 0) n = -n;
            }
            return found;
        }

        static bool Inside(Vector2[] poly, Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                if ((poly[i].y > p.y) != (poly[j].y > p.y) && p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
                    inside = !inside;
            return inside;
        }

        /// <summary>One fixed step: bodies move by their velocity, and by gravity when not kinematic.</summary>
        internal static void Simulate(float dt)
        {
            Rigidbody2D.all.RemoveAll(b => b.destroyed);
            foreach (var b in Rigidbody2D.all.ToList())
            {
                if (!b.simulated || !b.gameObject.activeInHierarchy) continue;
                if (!b.isKinematic) b.velocity += gravity * b.gravityScale * dt;
                b.transform.position += (Vector3)(b.velocity * dt);
            }
        }
    }
}
