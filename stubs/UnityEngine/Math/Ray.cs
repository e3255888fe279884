// Stand-in for UnityEngine.Ray (Unity engine math), written from the game's calls.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Ray
    {
        private Vector3 m_Origin;
        private Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

        internal Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        internal Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }

        internal Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }

        public override string ToString() { return "Origin: " + m_Origin + ", Dir: " + m_Direction; }
    }
}
