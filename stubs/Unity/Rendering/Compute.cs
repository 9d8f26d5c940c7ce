// Stand-in for Unity's ComputeShader, ComputeBuffer, Texture, RenderTexture and Sprite, written for this project: not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Keeps the values it is given; Dispatch runs nothing.
    public class ComputeShader : Object
    {
        private readonly List<string> kernels = new List<string>();
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        // Kernel indices in order of first lookup, the same index for the same name.
        public int FindKernel(string name)
        {
            int idx = kernels.IndexOf(name);
            if (idx >= 0) return idx;
            kernels.Add(name);
            return kernels.Count - 1;
        }

        public void SetFloat(string name, float val) { values[name] = val; }
        public void SetFloats(string name, params float[] values) { this.values[name] = (float[])values.Clone(); }
        public void SetInt(string name, int val) { values[name] = val; }
        public void SetInts(string name, params int[] values) { this.values[name] = (int[])values.Clone(); }
        public void SetVector(string name, Vector4 val) { values[name] = val; }
        public void SetBuffer(int kernelIndex, string name, ComputeBuffer buffer) { values[kernelIndex + "/" + name] = buffer; }
        public void SetTexture(int kernelIndex, string name, Texture texture) { values[kernelIndex + "/" + name] = texture; }

        public void Dispatch(int kernelIndex, int threadGroupsX, int threadGroupsY, int threadGroupsZ) { }
    }

    // Holds a copy of the data it is given.
    public class ComputeBuffer
    {
        private readonly int count;
        private Array data;

        /// <summary>
        /// The stride is ignored here, whereas Unity rejects a non-positive count or an unsupported
        /// stride.
        /// </summary>
        public ComputeBuffer(int count, int stride) { this.count = count; }

        public void SetData(Array data) => SetData(data, 0, 0, data.Length);

        public void SetData(Array data, int managedBufferStartIndex, int computeBufferStartIndex, int count)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            if (managedBufferStartIndex < 0 || computeBufferStartIndex < 0 || count < 0 || managedBufferStartIndex + count > data.Length)
                throw new ArgumentOutOfRangeException(string.Format("Bad indices/count arguments (managedBufferStartIndex:{0} computeBufferStartIndex:{1} count:{2})", managedBufferStartIndex, computeBufferStartIndex, count));
            if (computeBufferStartIndex + count > this.count)
            {
                Debug.LogError("ComputeBuffer.SetData() : Accessing more elements than the buffer holds (" + this.count + ").");
                return;
            }
            Type elementType = data.GetType().GetElementType();
            if (this.data == null || this.data.GetType().GetElementType() != elementType)
                this.data = Array.CreateInstance(elementType, this.count);
            Array.Copy(data, managedBufferStartIndex, this.data, computeBufferStartIndex, count);
        }

        public void Release() { data = null; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public bool enableRandomWrite { get; set; }

        /// <summary>
        /// Always reports success and allocates nothing.
        /// </summary>
        public bool Create() => true;
        public void Release() { }
    }

    public class Sprite : Object
    {
    }
}
