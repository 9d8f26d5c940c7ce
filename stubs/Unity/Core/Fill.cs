// Stand-in only (not part of Unity): blank objects for the serialized references that scene and prefab files would have held.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unity's serializer turns null serialized strings into empty strings, null arrays and lists
    /// into empty ones and null [Serializable] class fields into new instances, nested up to ten
    /// levels deep; this fill does the same but stops at a depth of eight, a limit it also applies
    /// to the game objects it creates.
    /// </summary>
    internal static class Fill
    {
        // Safety net: fill-made game objects and nested [Serializable] values deeper than this stay null.
        private const int MaxDepth = 8;

        private sealed class Context
        {
            public GameObject Root;   // the prefab being loaded; null for a scene
            public readonly List<MonoBehaviour> Instances = new List<MonoBehaviour>();
            public readonly Queue<(Component, int)> Queue = new Queue<(Component, int)>();
            public readonly HashSet<Object> Used = new HashSet<Object>();   // what the component being filled already holds
        }

        // After a scene's builder: every component of the scene.
        internal static void Scene()
        {
            var context = new Context();
            foreach (GameObject gameObject in Engine.SceneObjects.ToArray())
                if (!gameObject.m_Destroyed) Add(context, gameObject, 0);
            Run(context);
        }

        // After a prefab was read from Resources: every component of its hierarchy.
        internal static void Prefab(GameObject root)
        {
            var context = new Context { Root = root };
            AddHierarchy(context, root.m_Transform);
            Run(context);
        }

        private static void AddHierarchy(Context context, Transform transform)
        {
            Add(context, transform.m_GameObject, 0);
            foreach (Transform child in transform.m_Children) AddHierarchy(context, child);
        }

        private static void Add(Context context, GameObject gameObject, int depth)
        {
            foreach (Component component in gameObject.m_Components)
            {
                if (SerializedFields.IsEngineType(component.GetType())) continue;
                if (component is MonoBehaviour behaviour) context.Instances.Add(behaviour);
                context.Queue.Enqueue((component, depth));
            }
        }

        private static void Run(Context context)
        {
            while (context.Queue.Count > 0)
            {
                (Component component, int depth) = context.Queue.Dequeue();
                if (!component.IsAlive) continue;
                context.Used.Clear();
                foreach (FieldInfo field in SerializedFields.AllFields(component.GetType()))
                {
                    object value = field.GetValue(component);
                    if (value is Object held) context.Used.Add(held);
                    else if (value is IList items && SerializedFields.ElementType(field.FieldType) != null) context.Used.UnionWith(items.OfType<Object>());
                }
                FillFields(context, component, component, depth);
            }
        }

        private static void FillFields(Context context, object target, Component owner, int depth)
        {
            foreach (FieldInfo field in SerializedFields.AllFields(target.GetType()))
            {
                if (SerializedFields.IsEngineType(field.DeclaringType) || !SerializedFields.IsSerialized(field)) continue;
                // Unity still serializes a [HideInInspector] field, so there it would get an empty
                // string, list or new instance; this fill leaves such a field as it is.
                if (field.IsDefined(typeof(HideInInspector), false)) continue;
                object value = field.GetValue(target);
                object filled = FillValue(context, value, field.FieldType, field.Name, owner, depth);
                if (!ReferenceEquals(filled, value) || field.FieldType.IsValueType) field.SetValue(target, filled);
            }
        }

        private static object FillValue(Context context, object value, Type type, string name, Component owner, int depth)
        {
            Type element = SerializedFields.ElementType(type);
            if (value == null)
            {
                if (type == typeof(string)) return "";
                if (element != null) return type.IsArray ? Array.CreateInstance(element, 0) : SerializedFields.New(type);
                if (typeof(Object).IsAssignableFrom(type)) return NewObject(context, type, name, owner, depth);
                if (SerializedFields.IsSerializableClass(type) && depth < MaxDepth)
                {
                    object instance = SerializedFields.New(type);
                    FillFields(context, instance, owner, depth + 1);
                    return instance;
                }
                return null;
            }
            if (element != null && SerializedFields.IsSerializableClass(element))
            {
                var items = (IList)value;
                for (int i = 0; i < items.Count; i++)
                {
                    object item = FillValue(context, items[i], element, name, owner, depth);
                    if (!ReferenceEquals(item, items[i]) || element.IsValueType) items[i] = item;
                }
                return value;
            }
            // A struct is filled in its box, which the caller stores back.
            if (SerializedFields.IsSerializableClass(type) && depth < MaxDepth) FillFields(context, value, owner, depth + 1);
            return value;
        }

        private static Object NewObject(Context context, Type type, string name, Component owner, int depth)
        {
            bool rect = owner.m_GameObject.m_Transform is RectTransform;
            if (type == typeof(GameObject)) return NewChild(name, owner, rect);
            if (type == typeof(Transform)) return NewChild(name, owner, rect).m_Transform;
            if (type == typeof(RectTransform)) return NewChild(name, owner, true).m_Transform;

            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
                if (typeof(MonoBehaviour).IsAssignableFrom(type) && !SerializedFields.IsEngineType(type))
                    return GameInstance(context, type, owner, depth);
                Type concrete = Concrete(type);
                if (concrete == null) return null;
                return NewChild(name, owner, rect).AddComponent(concrete);
            }

            Type assetType = Concrete(type);
            if (assetType == null || assetType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            var asset = (Object)SerializedFields.New(assetType);
            asset.name = name;
            if (asset is ScriptableObject) BlankAsset(asset);
            return asset;
        }

        private static GameObject NewChild(string name, Component owner, bool rect)
        {
            GameObject gameObject = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            gameObject.m_Transform.SetParent(owner.transform, false);
            return gameObject;
        }

        // The scene's (or prefab's) one instance of a game MonoBehaviour; made (and filled) if there is none.
        // A component with several fields of one type (UIP_Toggle x5, Pool x4) gets a different instance in each.
        private static Object GameInstance(Context context, Type type, Component owner, int depth)
        {
            MonoBehaviour found = context.Instances.FirstOrDefault(b => b.IsAlive && b.GetType() == type && !context.Used.Contains(b))
                ?? context.Instances.FirstOrDefault(b => b.IsAlive && type.IsInstanceOfType(b) && !context.Used.Contains(b));
            if (found != null)
            {
                context.Used.Add(found);
                return found;
            }
            if (type.IsAbstract || type.ContainsGenericParameters || depth >= MaxDepth) return null;

            bool rect = owner.m_GameObject.m_Transform is RectTransform;
            GameObject gameObject;
            if (context.Root == null) gameObject = rect ? new GameObject(type.Name, typeof(RectTransform)) : new GameObject(type.Name);
            else gameObject = NewChild(type.Name, owner, rect);
            Component made = gameObject.AddComponent(type);
            Add(context, gameObject, depth + 1);
            context.Used.Add(made);
            return made;
        }

        // ScriptableObjects made by the fill: only their null strings, arrays and lists get values.
        private static void BlankAsset(Object asset)
        {
            foreach (FieldInfo field in SerializedFields.AllFields(asset.GetType()))
            {
                if (!SerializedFields.IsSerialized(field) || field.GetValue(asset) != null) continue;
                Type element = SerializedFields.ElementType(field.FieldType);
                if (field.FieldType == typeof(string)) field.SetValue(asset, "");
                else if (element != null) field.SetValue(asset, field.FieldType.IsArray ? Array.CreateInstance(element, 0) : SerializedFields.New(field.FieldType));
            }
        }

        private static readonly Dictionary<Type, Type> s_Concrete = new Dictionary<Type, Type>();

        // The type itself, or for an abstract one a concrete subclass (the stand-in's own first).
        // TMP_Text is abstract in Unity: its UI text.
        internal static Type Concrete(Type type)
        {
            if (type == typeof(TMPro.TMP_Text)) return typeof(TMPro.TextMeshProUGUI);
            if (!type.IsAbstract) return type;
            if (s_Concrete.TryGetValue(type, out Type concrete)) return concrete;
            IEnumerable<Assembly> assemblies = new[] { typeof(Object).Assembly }
                .Concat(AppDomain.CurrentDomain.GetAssemblies().Where(a => a != typeof(Object).Assembly));
            concrete = assemblies.SelectMany(Types).FirstOrDefault(t => !t.IsAbstract && !t.ContainsGenericParameters && type.IsAssignableFrom(t));
            s_Concrete[type] = concrete;
            return concrete;
        }

        internal static IEnumerable<Type> Types(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }
    }
}
