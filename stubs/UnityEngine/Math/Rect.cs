// Stand-in for UnityEngine.Rect (Unity engine math), written from the game's calls.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        internal float x;
        internal float y;
        internal float width;
        internal float height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        // Setting one edge keeps the opposite edge where it was.
        public float xMin
        {
            get { return x; }
            set { float right = x + width; x = value; width = right - value; }
        }
        public float xMax
        {
            get { return x + width; }
            set { width = value - x; }
        }
        public float yMin
        {
            get { return y; }
            set { float top = y + height; y = value; height = top - value; }
        }
        public float yMax
        {
            get { return y + height; }
            set { height = value - y; }
        }

        public override bool Equals(object other) { return other is Rect o && x.Equals(o.x) && y.Equals(o.y) && width.Equals(o.width) && height.Equals(o.height); }
        public override int GetHashCode() { return HashCode.Combine(x, y, width, height); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
    }
}
