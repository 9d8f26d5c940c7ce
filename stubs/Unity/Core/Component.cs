// Stand-in for Unity's Component, Behaviour, MonoBehaviour and ScriptableObject, written for this project: not Unity's code.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        // AddComponent hands the object to the constructor, so gameObject already works in field initializers.
        public Component() { m_GameObject = GameObject.s_Constructing; }

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();

        internal override bool IsAlive => !m_Destroyed && !ReferenceEquals(m_GameObject, null) && !m_GameObject.m_Destroyed;
        internal override string NameCore { get => m_GameObject?.name; set { if (m_GameObject != null) m_GameObject.name = value; } }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        // Lifecycle state, driven by the Engine.
        internal bool m_Awoken;
        internal bool m_Started;

        public MonoBehaviour() { }

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.Stop();
        }
    }

    public class ScriptableObject : Object
    {
        public ScriptableObject() { }
    }
}
