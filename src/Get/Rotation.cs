using UnityEngine;

namespace Get
{
    /// <summary>
    /// Angles in degrees.
    /// </summary>
    public static class Rotation
    {
        /// <summary>
        /// Damps along the shorter way round; the result is not wrapped into 0..360.
        /// </summary>
        public static float Damp(float current, float target, float lambda)
        {
            return Lerp(current, target, Math.DampFactor(lambda));
        }
        public static Quaternion Damp(Quaternion current, Quaternion target, float lambda)
        {
            return Quaternion.Slerp(current, target, Math.DampFactor(lambda));
        }

        /// <summary>
        /// Lerps along the shorter way round, t clamped to 0..1 (like Mathf.LerpAngle).
        /// </summary>
        public static float Lerp(float a, float b, float t)
        {
            return a + Mathf.DeltaAngle(a, b) * Mathf.Clamp01(t);
        }

        /// <summary>
        /// Counter-clockwise: (0, 1) by 90 gives (-1, 0).
        /// </summary>
        public static Vector2 RotatePointAroundOrigin(Vector2 p, float angle)
        {
            float rad = angle * Mathf.Deg2Rad;
            float cos = Mathf.Cos(rad);
            float sin = Mathf.Sin(rad);
            return new Vector2(p.x * cos - p.y * sin, p.x * sin + p.y * cos);
        }

        /// <summary>
        /// Angle from +x towards +y, -180..180: (0, 1) gives 90.
        /// </summary>
        public static float GetAngle(Vector2 dir)
        {
            return Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// Angle from +y towards +x, -180..180, i.e. the Unity yaw facing dir on the x/z plane: (1, 0) gives 90.
        /// </summary>
        public static float GetAngleInverse(Vector2 dir)
        {
            return Mathf.Atan2(dir.x, dir.y) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// current shifted by whole turns to the equivalent angle nearest to target: (359, 1) gives -1.
        /// </summary>
        public static float SetCurrentRotationToClosest(float current, float target)
        {
            return target + Mathf.DeltaAngle(target, current);
        }
    }
}
