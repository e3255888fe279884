// Stand-in for UnityEngine.Bounds (Unity engine math), written from the game's calls.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

        /// <summary>
        /// These are internal here, but in Unity center, extents, size, Contains, Intersects,
        /// Encapsulate and IntersectRay are public.
        /// </summary>
        internal Vector3 center { get { return m_Center; } set { m_Center = value; } }
        internal Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
        internal Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }

        public Vector3 min
        {
            get { return m_Center - m_Extents; }
            set { SetMinMax(value, max); }
        }
        public Vector3 max
        {
            get { return m_Center + m_Extents; }
            set { SetMinMax(min, value); }
        }

        private void SetMinMax(Vector3 lo, Vector3 hi)
        {
            m_Extents = (hi - lo) * 0.5f;
            m_Center = lo + m_Extents;
        }

        internal bool Contains(Vector3 p)
        {
            Vector3 lo = min, hi = max;
            return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
        }

        internal bool Intersects(Bounds other)
        {
            Vector3 lo = min, hi = max, olo = other.min, ohi = other.max;
            return lo.x <= ohi.x && hi.x >= olo.x && lo.y <= ohi.y && hi.y >= olo.y && lo.z <= ohi.z && hi.z >= olo.z;
        }

        internal void Encapsulate(Vector3 point)
        {
            SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
        }

        // Slab test; distance is 0 when the ray starts inside.
        internal bool IntersectRay(Ray ray, out float distance)
        {
            distance = 0f;
            Vector3 o = ray.origin, d = ray.direction, lo = min, hi = max;
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            if (!Slab(o.x, d.x, lo.x, hi.x, ref tNear, ref tFar)) return false;
            if (!Slab(o.y, d.y, lo.y, hi.y, ref tNear, ref tFar)) return false;
            if (!Slab(o.z, d.z, lo.z, hi.z, ref tNear, ref tFar)) return false;
            if (tFar < 0f) return false;
            distance = tNear > 0f ? tNear : 0f;
            return true;
        }

        private static bool Slab(float o, float d, float lo, float hi, ref float tNear, ref float tFar)
        {
            if (Math.Abs(d) < 1e-12f) return o >= lo && o <= hi;
            float t1 = (lo - o) / d, t2 = (hi - o) / d;
            if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
            if (t1 > tNear) tNear = t1;
            if (t2 < tFar) tFar = t2;
            return tNear <= tFar;
        }

        public override bool Equals(object other) { return other is Bounds b && m_Center.Equals(b.m_Center) && m_Extents.Equals(b.m_Extents); }
        public override int GetHashCode() { return HashCode.Combine(m_Center, m_Extents); }
        public override string ToString() { return "Center: " + m_Center + ", Extents: " + m_Extents; }
    }
}
