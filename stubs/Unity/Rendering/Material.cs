// Stand-in for Unity's UnityEngine.Material and Shader.PropertyToID, written for this project: not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    // Keeps the values it is given; draws nothing.
    public class Material : Object
    {
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            foreach (var pair in source.floats) floats[pair.Key] = pair.Value;
        }

        public Color color { get; set; } = Color.white;

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) { floats[nameID] = value; }

        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out float value) ? value : 0f;
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        // The same id for the same name, for the whole run.
        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id))
                {
                    id = ids.Count + 1;
                    ids.Add(name, id);
                }
                return id;
            }
        }
    }
}
