using UnityEngine;

namespace Get
{
    public static class Math
    {
        /// <summary>
        /// Frame-rate independent exponential approach: the remaining gap shrinks by exp(-lambda) per second.
        /// </summary>
        public static float Damp(float a, float b, float lambda)
        {
            return Lerp(a, b, DampFactor(lambda));
        }
        public static Vector2 Damp(Vector2 a, Vector2 b, float lambda)
        {
            return Vector2.Lerp(a, b, DampFactor(lambda));
        }
        public static Vector3 Damp(Vector3 a, Vector3 b, float lambda)
        {
            return Vector3.Lerp(a, b, DampFactor(lambda));
        }
        internal static float DampFactor(float lambda)
        {
            return 1 - Mathf.Exp(-lambda * UnityEngine.Time.deltaTime);
        }

        /// <summary>
        /// Unclamped, so eases that overshoot (EaseInBack ...) go past a and b.
        /// </summary>
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }
        /// <summary>
        /// Truncated toward a: Lerp(0, 4, 0.5f) = 2, Lerp(0, 4, 0.99f) = 3.
        /// </summary>
        public static int Lerp(int a, int b, float t)
        {
            return a + (int)((b - a) * t);
        }

        /// <summary>
        /// Modulo whose result has the sign of m: Mod(-90, 360) = 270.
        /// </summary>
        public static float Mod(float x, float m)
        {
            float r = x % m;
            return r < 0 ? r + m : r;
        }
    }
}
