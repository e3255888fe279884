// Stand-in for UnityEngine.Mathf (Unity engine math), written from the game's calls.
namespace UnityEngine
{
    public static class Mathf
    {
        public const float Deg2Rad = (float)(System.Math.PI / 180.0);
        internal const float Rad2Deg = (float)(180.0 / System.Math.PI);
        internal const float PI = (float)System.Math.PI;

        public static float Abs(float f) { return System.Math.Abs(f); }
        public static float Ceil(float f) { return (float)System.Math.Ceiling(f); }
        public static float Clamp(float value, float min, float max) { return value < min ? min : (value > max ? max : value); }
        public static int Clamp(int value, int min, int max) { return value < min ? min : (value > max ? max : value); }
        public static float Clamp01(float value) { return value < 0f ? 0f : (value > 1f ? 1f : value); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float Max(float a, float b) { return a > b ? a : b; }
        internal static float Min(float a, float b) { return a < b ? a : b; }
        public static float Round(float f) { return (float)System.Math.Round(f); }
        public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
        public static float Sin(float f) { return (float)System.Math.Sin(f); }
        internal static float Sqrt(float f) { return (float)System.Math.Sqrt(f); }
        public static int CeilToInt(float f) { return (int)System.Math.Ceiling(f); }
        public static int FloorToInt(float f) { return (int)System.Math.Floor(f); }
        public static int RoundToInt(float f) { return (int)System.Math.Round(f); }
        internal static float MoveTowards(float current, float target, float maxDelta)
        {
            if (Abs(target - current) <= maxDelta) return target;
            return current + Sign(target - current) * maxDelta;
        }
    }
}
