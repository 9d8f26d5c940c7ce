// Stand-in for Unity's UnityEngine.Object, written for this project: not Unity's code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum FindObjectsSortMode
    {
        /// <summary>
        /// Only None exists in this stub, unlike Unity, which also has InstanceID.
        /// </summary>
        None = 0,
    }

    public class Object
    {
        private static int s_NextId;

        private string m_Name = "";
        internal bool m_Destroyed;
        private readonly int m_InstanceId = System.Threading.Interlocked.Decrement(ref s_NextId);

        public string name { get => NameCore; set => NameCore = value; }

        internal virtual string NameCore { get => m_Name; set => m_Name = value ?? ""; }

        // Unity's rule: a destroyed object (or a component of a destroyed GameObject) compares equal to null.
        internal virtual bool IsAlive => !m_Destroyed;

        public override int GetHashCode() => m_InstanceId;

        public override bool Equals(object other)
        {
            if (other == null) return !IsAlive;
            return other is Object o && this == o;
        }

        public override string ToString() => IsAlive ? $"{name} ({GetType().FullName})" : "null";

        public static bool operator ==(Object x, Object y)
        {
            if (ReferenceEquals(y, null)) return ReferenceEquals(x, null) || !x.IsAlive;
            if (ReferenceEquals(x, null)) return !y.IsAlive;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static void Destroy(Object obj) => Engine.Destroy(obj, false);

        public static void DestroyImmediate(Object obj) => Engine.Destroy(obj, true);

        public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Instantiate(original, parent);

        // Scene objects only (prefab templates are not found), as Unity does; inactive ones are skipped.
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object
        {
            IEnumerable<T> found;
            if (typeof(GameObject).IsAssignableFrom(typeof(T)))
                found = Engine.SceneObjects.Where(g => g.IsAlive && g.activeInHierarchy).OfType<T>();
            else
                found = Engine.SceneObjects.Where(g => g.IsAlive && g.activeInHierarchy)
                    .SelectMany(g => g.m_Components).Where(c => c.IsAlive).OfType<T>();
            return found.ToArray();
        }
    }
}
