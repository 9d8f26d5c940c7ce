using System.Collections.Generic;
using UnityEngine;

namespace Get
{
    public static class Vector
    {
        /// <summary>
        /// World position to the ground plane: (x, z).
        /// </summary>
        public static Vector2 v3_to_v2(this Vector3 v)
        {
            return new Vector2(v.x, v.z);
        }
        /// <summary>
        /// Ground plane to world position: (x, 0, y).
        /// </summary>
        public static Vector3 v2_to_v3(this Vector2 v)
        {
            return new Vector3(v.x, 0, v.y);
        }

        /// <summary>
        /// The neighbouring cell (of the 4) whose shared edge is nearest to pos, i.e. the cell pos is about to step into.
        /// Cell (x, y) covers [x, x + 1) x [y, y + 1).
        /// </summary>
        public static Vector2Int GetNextField(Vector2 pos)
        {
            int x = Mathf.FloorToInt(pos.x);
            int y = Mathf.FloorToInt(pos.y);
            float fx = pos.x - x;
            float fy = pos.y - y;

            float min = fx;
            Vector2Int next = new Vector2Int(x - 1, y);
            if (1 - fx < min) { min = 1 - fx; next = new Vector2Int(x + 1, y); }
            if (fy < min) { min = fy; next = new Vector2Int(x, y - 1); }
            if (1 - fy < min) { next = new Vector2Int(x, y + 1); }
            return next;
        }

        /// <summary>
        /// touchPoint is where the segment a->b first enters the circle (a itself if a lies inside).
        /// </summary>
        public static bool IsCircleTouchedByLineSegment(Vector2 a, Vector2 b, Vector2 center, float radius, out Vector2 touchPoint)
        {
            touchPoint = Vector2.zero;
            Vector2 d = b - a;
            Vector2 f = a - center;

            float c = Dot(f, f) - radius * radius;
            if (c <= 0)
            {
                touchPoint = a;
                return true;
            }

            float dd = Dot(d, d);
            if (dd == 0) return false;

            float half_b = Dot(f, d);
            float discriminant = half_b * half_b - dd * c;
            if (discriminant < 0) return false;

            float t = (-half_b - Mathf.Sqrt(discriminant)) / dd;
            if (t < 0 || t > 1) return false;

            touchPoint = a + d * t;
            return true;
        }

        /// <summary>
        /// Where the ray from cam through Input.mousePosition meets the plane; null if the ray is parallel to it or the plane lies behind.
        /// </summary>
        public static Vector3? MousePlaneIntersection(Camera cam, Vector3 planePoint, Vector3 planeNormal)
        {
            Vector3 mouse = Input.mousePosition;
            float ndcX = mouse.x / Screen.width * 2 - 1;
            float ndcY = mouse.y / Screen.height * 2 - 1;

            Matrix4x4 clipToWorld = (cam.projectionMatrix * cam.worldToCameraMatrix).inverse;
            Vector3 near = clipToWorld.MultiplyPoint(new Vector3(ndcX, ndcY, -1));
            Vector3 far = clipToWorld.MultiplyPoint(new Vector3(ndcX, ndcY, 1));

            return RayPlaneIntersection(new Ray(near, far - near), planePoint, planeNormal);
        }

        public static Vector3? RayPlaneIntersection(Ray ray, Vector3 planePoint, Vector3 planeNormal)
        {
            float denom = Vector3.Dot(planeNormal, ray.direction);
            if (Mathf.Abs(denom) < 1e-6f) return null;

            float t = Vector3.Dot(planePoint - ray.origin, planeNormal) / denom;
            if (t < 0) return null;

            return ray.origin + ray.direction * t;
        }

        static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;

        /// <summary>
        /// Cell offsets around a centre cell, grouped by their exact distance, in ascending distance (ring 0 is (0, 0)).
        /// </summary>
        public class CirclePoints
        {
            public readonly List<(List<Vector2Int>, float)> circ = new List<(List<Vector2Int>, float)>();

            public CirclePoints(float maxRadius)
            {
                // One ring past maxRadius, so the callers' "radius + 0.707" test and "idx + 1" stay inside the list.
                int r = Mathf.CeilToInt(maxRadius) + 1;
                var bySqrDistance = new SortedDictionary<int, List<Vector2Int>>();
                for (int x = -r; x <= r; x++)
                {
                    for (int y = -r; y <= r; y++)
                    {
                        int sqr = x * x + y * y;
                        if (sqr > r * r) continue;
                        if (!bySqrDistance.TryGetValue(sqr, out var list))
                        {
                            list = new List<Vector2Int>();
                            bySqrDistance.Add(sqr, list);
                        }
                        list.Add(new Vector2Int(x, y));
                    }
                }
                foreach (var item in bySqrDistance)
                {
                    circ.Add((item.Value, Mathf.Sqrt(item.Key)));
                }
            }

            /// <summary>
            /// Index of the outermost ring whose distance is at most radius.
            /// </summary>
            public int GetIdxOfCircle(float radius)
            {
                int lo = 0;
                int hi = circ.Count - 1;
                while (lo < hi)
                {
                    int mid = (lo + hi + 1) / 2;
                    if (circ[mid].Item2 <= radius) lo = mid;
                    else hi = mid - 1;
                }
                return lo;
            }
        }

        /// <summary>
        /// Unit grid cells that lie within widen of a segment, ordered from its start to its end.
        /// </summary>
        public class RayToCells
        {
            // Half the diagonal of a unit cell: a cell can touch the widened segment while its centre is this much farther away.
            const float HALF_DIAGONAL = 0.70711f;

            readonly float maxLength;
            readonly int maxCells;
            readonly float widen;

            public RayToCells(float maxLength, int maxCells, float widen)
            {
                this.maxLength = maxLength;
                this.maxCells = maxCells;
                this.widen = widen;
            }

            /// <summary>
            /// The segment is cut to maxLength, and at most maxCells cells are returned.
            /// </summary>
            public IEnumerable<Vector2Int> GetCells(Vector2 a, Vector2 b)
            {
                Vector2 d = b - a;
                float length = d.magnitude;
                if (length > maxLength)
                {
                    d = d * (maxLength / length);
                    length = maxLength;
                }

                float reach = widen + HALF_DIAGONAL;
                // Samples lie at most half a unit from any segment point, and a cell index can be one off its centre.
                int reachCells = Mathf.CeilToInt(reach) + 1;
                var found = new HashSet<Vector2Int>();
                var cells = new List<(Vector2Int cell, float t)>();

                int steps = Mathf.Max(1, Mathf.CeilToInt(length));
                for (int s = 0; s <= steps; s++)
                {
                    Vector2 p = a + d * ((float)s / steps);
                    int px = Mathf.FloorToInt(p.x);
                    int py = Mathf.FloorToInt(p.y);
                    for (int x = px - reachCells; x <= px + reachCells; x++)
                    {
                        for (int y = py - reachCells; y <= py + reachCells; y++)
                        {
                            var cell = new Vector2Int(x, y);
                            if (found.Contains(cell)) continue;

                            Vector2 centre = new Vector2(x + 0.5f, y + 0.5f);
                            float t = length > 0 ? Mathf.Clamp01(Dot(centre - a, d) / (length * length)) : 0;
                            if ((a + d * t - centre).sqrMagnitude > reach * reach) continue;

                            found.Add(cell);
                            cells.Add((cell, t));
                        }
                    }
                }

                cells.Sort((c1, c2) => c1.t.CompareTo(c2.t));
                for (int i = 0; i < cells.Count && i < maxCells; i++)
                {
                    yield return cells[i].cell;
                }
            }
        }

        public static class SquarRing
        {
            /// <summary>
            /// Offsets at Chebyshev distance ring: ring 0 is (0, 0), ring 1 the 8 cells around it, ring n 8n cells.
            /// </summary>
            public static IEnumerable<Vector2Int> GetRing(int ring)
            {
                if (ring == 0)
                {
                    yield return new Vector2Int(0, 0);
                    yield break;
                }
                for (int x = -ring; x <= ring; x++)
                {
                    yield return new Vector2Int(x, -ring);
                    yield return new Vector2Int(x, ring);
                }
                for (int y = -ring + 1; y <= ring - 1; y++)
                {
                    yield return new Vector2Int(-ring, y);
                    yield return new Vector2Int(ring, y);
                }
            }
        }
    }
}
