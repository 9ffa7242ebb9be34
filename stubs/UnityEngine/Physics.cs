// Part of the Unity engine stand-in: colliders and queries against axis-aligned boxes (no rigid-body solver).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        Ignore
    }

    [Serializable]
    public struct LayerMask
    {
        [SerializeField] private int m_Mask;

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        /// <summary>
        /// This is always the collider's own transform, whereas Unity gives the attached
        /// Rigidbody's transform when there is one.
        /// </summary>
        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Collider : Component
    {
        public bool isTrigger;

        /// <summary>
        /// Colliders other than BoxCollider report no bounds, so every cast skips them.
        /// </summary>
        internal virtual bool GetBounds(out Vector3 min, out Vector3 max)
        {
            min = max = default;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The box is the center and size added to the world position, with the transform's
        /// rotation and scale ignored, whereas Unity rotates and scales a BoxCollider with its
        /// transform.
        /// </summary>
        internal override bool GetBounds(out Vector3 min, out Vector3 max)
        {
            var c = transform.position + center;
            var h = size * 0.5f;
            min = c - h;
            max = c + h;
            return true;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 centerOfMass;
    }

    public static class Physics
    {
        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Fill(Cast(origin, 0, direction, maxDistance, layerMask, queryTriggerInteraction, false), results);
        }

        public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Fill(Cast(origin, radius, direction, maxDistance, layerMask, queryTriggerInteraction, true), results);
        }

        private static int Fill(List<RaycastHit> hits, RaycastHit[] results)
        {
            var n = Math.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, n);
            return n;
        }

        private static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        private static Vector3 Closest(Vector3 p, Vector3 min, Vector3 max) =>
            new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));

        private static float Dist(Vector3 p, Vector3 min, Vector3 max) => (p - Closest(p, min, max)).magnitude;

        private static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t0, out float t1)
        {
            t0 = float.NegativeInfinity;
            t1 = float.PositiveInfinity;
            for (var i = 0; i < 3; i++)
            {
                float oi = Axis(o, i), di = Axis(d, i), lo = Axis(min, i), hi = Axis(max, i);
                if (Math.Abs(di) < 1e-9f)
                {
                    if (oi < lo || oi > hi)
                    {
                        return false;
                    }

                    continue;
                }

                float a = (lo - oi) / di, b = (hi - oi) / di;
                t0 = Math.Max(t0, Math.Min(a, b));
                t1 = Math.Min(t1, Math.Max(a, b));
            }

            return t0 <= t1;
        }

        // A ray starting inside a box misses it (as in Unity); a sphere touching a box at its start hits it at
        // distance 0 with point zero (as in Unity). A swept sphere first meets the box grown by the radius; near an
        // edge or corner the first touch is found on the convex distance function (ternary search, then bisection).
        private static List<RaycastHit> Cast(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction query, bool sphere)
        {
            var hits = new List<RaycastHit>();
            var dir = direction.normalized;
            var grow = new Vector3(radius, radius, radius);
            foreach (var c in StandIn.Active<Collider>())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && query == QueryTriggerInteraction.Ignore)
                    || !c.GetBounds(out var min, out var max))
                {
                    continue;
                }

                if (sphere && Dist(origin, min, max) <= radius)
                {
                    hits.Add(new RaycastHit { collider = c, point = Vector3.zero, distance = 0 });
                    continue;
                }

                if (!Slab(origin, dir, min - grow, max + grow, out var t0, out var t1) || t1 < 0 || (!sphere && t0 < -1e-5f) || t0 > maxDistance)
                {
                    continue;
                }

                t0 = Math.Max(t0, 0);
                if (radius > 0 && Dist(origin + dir * t0, min, max) > radius + 1e-5f)
                {
                    float lo = t0, hi = t1;
                    for (var i = 0; i < 60; i++)
                    {
                        float m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
                        if (Dist(origin + dir * m1, min, max) < Dist(origin + dir * m2, min, max))
                        {
                            hi = m2;
                        }
                        else
                        {
                            lo = m1;
                        }
                    }

                    if (Dist(origin + dir * lo, min, max) > radius + 1e-5f)
                    {
                        continue;
                    }

                    var a = t0;
                    for (var i = 0; i < 40; i++)
                    {
                        var m = (a + lo) / 2;
                        if (Dist(origin + dir * m, min, max) <= radius)
                        {
                            lo = m;
                        }
                        else
                        {
                            a = m;
                        }
                    }

                    t0 = lo;
                    if (t0 > maxDistance)
                    {
                        continue;
                    }
                }

                hits.Add(new RaycastHit { collider = c, point = Closest(origin + dir * t0, min, max), distance = t0 });
            }

            // The hits are sorted nearest first, whereas Unity does not guarantee any order for
            // the hits of its NonAlloc queries.
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }
    }
}
