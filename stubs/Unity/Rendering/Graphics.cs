// Stand-in for Unity's Graphics, GraphicsBuffer, QualitySettings and Gizmos, written for this project: not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Graphics
    {
        private const int MaxInstanceCount = 1023;

        // Stand-in only: how many instanced draws were asked for; nothing is drawn.
        public static int DrawMeshInstancedCalls { get; private set; }

        public static void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, Matrix4x4[] matrices)
        {
            if (matrices == null) throw new ArgumentNullException(nameof(matrices));
            Draw(mesh, material, matrices.Length);
        }

        public static void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, List<Matrix4x4> matrices)
        {
            if (matrices == null) throw new ArgumentNullException(nameof(matrices));
            Draw(mesh, material, matrices.Count);
        }

        // Unity's checks: a mesh and a material, at most 1023 instances per call.
        private static void Draw(Mesh mesh, Material material, int count)
        {
            if (mesh == null) throw new ArgumentNullException(nameof(mesh));
            if (material == null) throw new ArgumentNullException(nameof(material));
            if (count > MaxInstanceCount)
                throw new ArgumentOutOfRangeException("count", "Count must be in the range of 0 to " + MaxInstanceCount + ".");
            DrawMeshInstancedCalls++;
        }
    }

    public class GraphicsBuffer
    {
    }

    public enum ShadowQuality
    {
        Disable = 0,
        HardOnly = 1,
        All = 2
    }

    public enum ShadowResolution
    {
        Low = 0,
        Medium = 1,
        High = 2,
        VeryHigh = 3
    }

    // Keeps the values; nothing is rendered.
    public static class QualitySettings
    {
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.Medium;
    }

    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
