/*
 * An immutable axis-aligned rectangle: the constructor fixes the four edges, and every other
 * member derives its result from them.
 */
using UnityEngine;

namespace Get
{
    /// <summary>
    /// Axis-aligned rectangle on the ground plane; its y is world z. The corners may come in any order.
    /// </summary>
    public class Rectangle
    {
        public float Left { get; }
        public float Right { get; }
        public float Bottom { get; }
        public float Top { get; }

        public float Width => Right - Left;
        public float Height => Top - Bottom;
        public Vector2 Center => new Vector2((Left + Right) * 0.5f, (Bottom + Top) * 0.5f);

        /// <summary>
        /// Sorting each pair keeps Width and Height at zero or above: (5, 2, -5, -2) gives Left -5,
        /// Right 5, Bottom -2, Top 2.
        /// </summary>
        public Rectangle(float xMin, float yMin, float xMax, float yMax)
        {
            Left = Mathf.Min(xMin, xMax);
            Right = Mathf.Max(xMin, xMax);
            Bottom = Mathf.Min(yMin, yMax);
            Top = Mathf.Max(yMin, yMax);
        }

        public bool Contains(Vector2 point)
        {
            return point.x >= Left && point.x <= Right && point.y >= Bottom && point.y <= Top;
        }

        public Vector2 GetRandomPoint(System.Random rand)
        {
            // NextDouble lies in [0, 1), so the right and top edges themselves are never picked
            // unless the size is zero.
            return new Vector2(Left + (float)rand.NextDouble() * Width, Bottom + (float)rand.NextDouble() * Height);
        }

        public Vector2 ClampPositionIntoRect(Vector2 p)
        {
            return new Vector2(Mathf.Clamp(p.x, Left, Right), Mathf.Clamp(p.y, Bottom, Top));
        }

        /// <summary>
        /// 1 at the center, 0 on the border and outside (elliptical falloff).
        /// </summary>
        public float GetInverseDistanceFromCenter(Vector2 p)
        {
            Vector2 c = Center;
            // A zero width or height drops that axis instead of dividing by zero. Example: for
            // (-5, -2, 5, 2) and p (2.5, 0), dx = 0.5, dy = 0, result 0.5.
            float dx = Width > 0 ? (p.x - c.x) / (Width * 0.5f) : 0;
            float dy = Height > 0 ? (p.y - c.y) / (Height * 0.5f) : 0;
            return 1 - Mathf.Clamp01(Mathf.Sqrt(dx * dx + dy * dy));
        }
    }
}
