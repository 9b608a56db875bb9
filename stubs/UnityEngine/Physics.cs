// Stand-in for Unity's physics queries (UnityEngine): box colliders and the ray, line and box
// casts the game uses. Boxes are world-axis-aligned around the turned box, which is exact for
// the quarter turns about z that the game makes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal void WorldBox(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = Vector3.Scale(size, new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
                Vector3 w = transform.TransformPoint(corner);
                for (int a = 0; a < 3; a++)
                {
                    min[a] = Math.Min(min[a], w[a]);
                    max[a] = Math.Max(max[a], w[a]);
                }
            }
        }
    }

    public static class Physics
    {
        const int AllLayers = ~0;

        static IEnumerable<BoxCollider> Colliders(int layerMask) =>
            Object.FindObjectsOfType<BoxCollider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);

        /// <summary>Distance along the ray to where it enters the box, or null; a box that holds the origin is not hit.</summary>
        static float? Enter(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max, bool hitFromInside)
        {
            float near = 0, far = float.MaxValue;
            bool inside = true;
            for (int a = 0; a < 3; a++)
            {
                if (origin[a] <= min[a] || origin[a] >= max[a]) inside = false;
                if (Math.Abs(dir[a]) < 1e-7f)
                {
                    if (origin[a] < min[a] || origin[a] > max[a]) return null;
                    continue;
                }
                float t1 = (min[a] - origin[a]) / dir[a], t2 = (max[a] - origin[a]) / dir[a];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (inside) return hitFromInside ? 0 : (float?)null;
            return near <= far ? near : (float?)null;
        }

        static RaycastHit[] Cast(Vector3 origin, Vector3 dir, float maxDistance, int layerMask, Vector3 grow, bool hitFromInside)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            dir = dir.normalized;
            foreach (BoxCollider c in Colliders(layerMask))
            {
                c.WorldBox(out Vector3 min, out Vector3 max);
                float? d = Enter(origin, dir, min - grow, max + grow, hitFromInside);
                if (d != null && d <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = d.Value });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) =>
            Cast(ray.origin, ray.direction, maxDistance, layerMask, Vector3.zero, false);

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) =>
            Cast(origin, direction, maxDistance, AllLayers, Vector3.zero, false);

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask = AllLayers)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hit = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask) =>
            Raycast(new Ray(start, end - start), out hit, Vector3.Distance(start, end), layerMask);

        /// <summary>
        /// Sweeps the box turned by orientation along direction; a collider it overlaps at the start
        /// comes back with distance 0.
        /// </summary>
        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance)
        {
            Vector3 grow = Vector3.zero;
            for (int a = 0; a < 3; a++)
            {
                Vector3 axis = Vector3.zero;
                axis[a] = halfExtents[a];
                Vector3 turned = orientation * axis;
                grow += new Vector3(Math.Abs(turned.x), Math.Abs(turned.y), Math.Abs(turned.z));
            }
            return Cast(center, direction, maxDistance, AllLayers, grow, true);
        }
    }
}
