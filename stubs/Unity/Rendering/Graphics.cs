// Stand-in for Unity's Graphics, GraphicsBuffer, QualitySettings and Gizmos, written for this project: not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Graphics
    {
        // Stand-in only: how many instanced draws and instances were asked for; nothing is drawn.
        public static int DrawMeshInstancedCalls { get; private set; }
        public static long DrawnInstances { get; private set; }

        public static void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, Matrix4x4[] matrices) => Draw(matrices.Length);

        public static void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, List<Matrix4x4> matrices) => Draw(matrices.Count);

        // As the engine, one call draws at most 1023 instances.
        private static void Draw(int count)
        {
            if (count > 1023) throw new System.ArgumentOutOfRangeException(nameof(count), "Count must be in the range of 0 to 1023.");
            DrawMeshInstancedCalls++;
            DrawnInstances += count;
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
