using UnityEngine;

namespace Get
{
    public static class Mat4
    {
        /// <summary>
        /// Moves m by offset in its own (local) space: m = m * Matrix4x4.Translate(offset).
        /// </summary>
        public static void Translate(ref Matrix4x4 m, Vector3 offset)
        {
            m.m03 += m.m00 * offset.x + m.m01 * offset.y + m.m02 * offset.z;
            m.m13 += m.m10 * offset.x + m.m11 * offset.y + m.m12 * offset.z;
            m.m23 += m.m20 * offset.x + m.m21 * offset.y + m.m22 * offset.z;
            m.m33 += m.m30 * offset.x + m.m31 * offset.y + m.m32 * offset.z;
        }
    }
}
