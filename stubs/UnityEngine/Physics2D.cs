// Stand-in for Unity's 2D physics queries (Unity engine): Physics2D overlap and ray queries over the enabled
// BoxCollider2D components of active objects (axis-aligned boxes: offset and size scaled by lossyScale), filtered
// by layer mask; no simulation. Also Collider2D, BoxCollider2D, Rigidbody2D, RaycastHit2D, and the 3D Physics,
// Ray and RaycastHit (no 3D colliders exist here, so 3D raycasts hit nothing).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        private static List<Collider2D> Colliders(int layerMask)
        {
            var list = new List<Collider2D>();
            foreach (GameObject go in EngineHost.LiveSnapshot())
            {
                if (go.destroyed || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Component c in go.components)
                {
                    if (c is Collider2D col && col.enabledField && !col.destroyed) list.Add(col);
                }
            }
            return list;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) => OverlapCircleAll(point, radius, DefaultRaycastLayers);

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            Colliders(layerMask).FindAll(c => c.OverlapsCircle(point, radius)).ToArray();

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
            Colliders(layerMask).Find(c => c.OverlapsCircle(point, radius));

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D[] all = RaycastAll(origin, direction, distance, layerMask);
            return all.Length > 0 ? all[0] : default;
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            Vector2 dir = direction.normalized;
            foreach (Collider2D c in Colliders(layerMask))
            {
                if (c.RayHit(origin, dir, distance, out float d)) hits.Add(new RaycastHit2D(c, d));
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        internal bool OverlapsCircle(Vector2 p, float r)
        {
            Bounds b = bounds;
            float dx = Math.Max(Math.Abs(p.x - b.center.x) - b.extents.x, 0f);
            float dy = Math.Max(Math.Abs(p.y - b.center.y) - b.extents.y, 0f);
            return dx * dx + dy * dy <= r * r;
        }

        internal bool RayHit(Vector2 o, Vector2 d, float max, out float dist)
        {
            Bounds b = bounds;
            float t0 = 0f, t1 = max;
            dist = 0f;
            for (int axis = 0; axis < 2; axis++)
            {
                float oo = axis == 0 ? o.x : o.y, dd = axis == 0 ? d.x : d.y;
                float lo = (axis == 0 ? b.center.x - b.extents.x : b.center.y - b.extents.y);
                float hi = (axis == 0 ? b.center.x + b.extents.x : b.center.y + b.extents.y);
                if (Math.Abs(dd) < 1e-8f)
                {
                    if (oo < lo || oo > hi) return false;
                    continue;
                }
                float a = (lo - oo) / dd, c = (hi - oo) / dd;
                if (a > c) (a, c) = (c, a);
                t0 = Math.Max(t0, a);
                t1 = Math.Min(t1, c);
                if (t0 > t1) return false;
            }
            dist = t0;
            return true;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                // The Transform's rotation plays no part in this box, whereas Unity's
                // BoxCollider2D turns with its Transform, so a rotated object's box differs from
                // Unity's.
                Vector3 s = transform.lossyScale;
                Vector3 p = transform.position;
                var center = new Vector3(p.x + offset.x * s.x, p.y + offset.y * s.y, p.z);
                return new Bounds(center, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0f));
            }
        }
    }

    public sealed class Rigidbody2D : Component
    {
        public float gravityScale = 1f;
    }

    /// <summary>
    /// A hit here carries only the collider and the distance, while Unity's RaycastHit2D also gives
    /// point, normal and fraction.
    /// </summary>
    public struct RaycastHit2D
    {
        private readonly Collider2D hitCollider;

        internal RaycastHit2D(Collider2D collider, float distance)
        {
            hitCollider = collider;
            this.distance = distance;
        }

        public Collider2D collider => hitCollider;

        public float distance { get; }

        public static implicit operator bool(RaycastHit2D hit) => hit.hitCollider != null;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            return false;
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; set; }

        public Vector3 direction { get; set; }
    }

    public struct RaycastHit
    {
    }
}
