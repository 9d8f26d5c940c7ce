// Stand-in for Unity's UnityEngine.GameObject, written for this project: not Unity's code.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [ThreadStatic] internal static GameObject s_Constructing;

        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        // Part of a prefab asset (from Resources): outside any scene, never awake or updated.
        internal readonly bool m_IsTemplate;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, Type.EmptyTypes) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_IsTemplate = Engine.BuildingTemplate;
            m_Transform = (Transform)CreateComponent(typeof(Transform));
            if (!m_IsTemplate) Engine.Register(this);
            foreach (Type type in components) AddComponent(type);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            // Unity would also send OnEnable or OnDisable to this object's components here; this
            // stub only wakes components that have not yet had Awake, or stops coroutines.
            Engine.OnActiveChanged(this, wasActive);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return m_Transform;
            if (componentType == typeof(RectTransform)) return MakeRectTransform();

            // What Unity adds with a component: its [RequireComponent] types, and a RectTransform for UI.
            foreach (RequireComponent require in componentType.GetCustomAttributes<RequireComponent>(true))
                foreach (Type required in new[] { require.m_Type0, require.m_Type1 })
                    if (required != null && GetComponent(required) == null) AddComponent(required);
            if (IsUiType(componentType)) MakeRectTransform();

            Component component = CreateComponent(componentType);
            Engine.OnComponentAdded(component);
            return component;
        }

        // The bare component, no lifecycle: Instantiate and the constructor use it directly.
        internal Component CreateComponent(Type componentType)
        {
            if (componentType.IsAbstract) throw new ArgumentException($"Cannot add the abstract type {componentType.Name}");
            GameObject previous = s_Constructing;
            s_Constructing = this;
            Component component;
            try
            {
                component = (Component)Activator.CreateInstance(componentType, true);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            finally
            {
                s_Constructing = previous;
            }
            component.m_GameObject = this;
            m_Components.Add(component);
            return component;
        }

        private static bool IsUiType(Type type)
        {
            for (; type != null; type = type.BaseType)
                if (type.Namespace == "UnityEngine.UI" || type.Namespace == "TMPro" || type == typeof(Canvas)) return true;
            return false;
        }

        // Replaces the plain Transform by a RectTransform in the same place of the hierarchy.
        internal RectTransform MakeRectTransform()
        {
            if (m_Transform is RectTransform existing) return existing;
            Transform old = m_Transform;
            var rect = new RectTransform { m_GameObject = this };
            rect.m_LocalPosition = old.m_LocalPosition;
            rect.m_LocalRotation = old.m_LocalRotation;
            rect.m_LocalScale = old.m_LocalScale;
            rect.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rect;
            rect.m_Children.AddRange(old.m_Children);
            foreach (Transform child in rect.m_Children) child.m_Parent = rect;
            old.m_Children.Clear();
            old.m_Parent = null;
            old.m_Destroyed = true;
            m_Components[m_Components.IndexOf(old)] = rect;
            m_Transform = rect;
            return rect;
        }

        // First component assignable to T (also interfaces and base classes).
        public T GetComponent<T>()
        {
            foreach (Component component in m_Components)
                if (component is T found) return found;
            return default;
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component component in m_Components)
                if (type.IsInstanceOfType(component)) return component;
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }
    }
}
