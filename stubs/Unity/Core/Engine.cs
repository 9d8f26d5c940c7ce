// Stand-in for Unity's player loop (lifecycle, destroy, instantiate, coroutines), written for this project: not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Scene objects (all levels) and scene MonoBehaviours, in creation order; dead ones are dropped at the end of a frame.
        internal static readonly List<GameObject> SceneObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static List<MonoBehaviour> s_Unstarted = new List<MonoBehaviour>();
        private static readonly List<Object> s_DestroyQueue = new List<Object>();
        private static List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static bool s_Dirty;

        // While > 0, Awake waits (a scene is being built and filled, or a hierarchy is being cloned).
        private static int s_AwakeHold;
        private static List<MonoBehaviour> s_AwakePending = new List<MonoBehaviour>();

        // While > 0, new GameObjects belong to a prefab asset being loaded.
        internal static int s_TemplateDepth;
        internal static bool BuildingTemplate => s_TemplateDepth > 0;

        internal static void Register(GameObject gameObject) => SceneObjects.Add(gameObject);

        // ---- lifecycle ----

        private sealed class Messages
        {
            public MethodInfo Awake, Start, Update;
        }

        private static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();

        private static Messages MessagesOf(Type type)
        {
            if (s_Messages.TryGetValue(type, out Messages messages)) return messages;
            // Only Awake, Start and Update are ever looked up, so unlike Unity this stub never
            // sends OnEnable, OnDisable, OnDestroy, LateUpdate or FixedUpdate to a behaviour.
            messages = new Messages { Awake = Find(type, "Awake"), Start = Find(type, "Start"), Update = Find(type, "Update") };
            s_Messages[type] = messages;
            return messages;
        }

        private static MethodInfo Find(Type type, string name)
        {
            for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(name, AnyInstance, null, Type.EmptyTypes, null);
                if (method != null) return method;
            }
            return null;
        }

        private static void Call(MonoBehaviour behaviour, MethodInfo method)
        {
            if (method == null) return;
            try
            {
                method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        internal static void Report(Exception e)
        {
            lock (Host.Exceptions) Host.Exceptions.Add(e);
            Debug.Write(LogType.Exception, e.ToString());
        }

        internal static void OnComponentAdded(Component component)
        {
            if (!(component is MonoBehaviour behaviour) || component.m_GameObject.m_IsTemplate) return;
            s_Behaviours.Add(behaviour);
            if (component.m_GameObject.activeInHierarchy) RequestAwake(behaviour);
        }

        private static void RequestAwake(MonoBehaviour behaviour)
        {
            if (s_AwakeHold > 0) s_AwakePending.Add(behaviour);
            else CallAwake(behaviour);
        }

        private static void CallAwake(MonoBehaviour behaviour)
        {
            if (behaviour.m_Awoken || !behaviour.IsAlive) return;
            behaviour.m_Awoken = true;
            s_Unstarted.Add(behaviour);
            Call(behaviour, MessagesOf(behaviour.GetType()).Awake);
        }

        internal static void HoldAwake() => s_AwakeHold++;

        // Awake in creation order for the waiting components that are (still) on active objects.
        internal static void ReleaseAwake()
        {
            if (--s_AwakeHold > 0) return;
            List<MonoBehaviour> pending = s_AwakePending;
            s_AwakePending = new List<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in pending)
                if (behaviour.IsAlive && behaviour.m_GameObject.activeInHierarchy) CallAwake(behaviour);
        }

        // An object became active in the hierarchy: Awake what has not woken yet. Inactive: its coroutines stop.
        internal static void OnActiveChanged(GameObject gameObject, bool wasActive)
        {
            if (gameObject.m_IsTemplate) return;
            bool isActive = gameObject.activeInHierarchy;
            if (isActive == wasActive) return;
            var behaviours = new List<MonoBehaviour>();
            CollectBehaviours(gameObject.m_Transform, behaviours);
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!isActive) StopCoroutines(behaviour);
                else if (!behaviour.m_Awoken && behaviour.m_GameObject.activeInHierarchy) RequestAwake(behaviour);
            }
        }

        private static void CollectBehaviours(Transform transform, List<MonoBehaviour> into)
        {
            foreach (Component component in transform.m_GameObject.m_Components)
                if (component is MonoBehaviour behaviour) into.Add(behaviour);
            foreach (Transform child in transform.m_Children) CollectBehaviours(child, into);
        }

        // ---- the frame ----

        internal static void Frame()
        {
            Time.Advance();
            Input.NextFrame();

            // Start, once, before the first Update (also for what those Starts create).
            var waiting = new List<MonoBehaviour>();
            while (s_Unstarted.Count > 0)
            {
                List<MonoBehaviour> batch = s_Unstarted;
                s_Unstarted = new List<MonoBehaviour>();
                foreach (MonoBehaviour behaviour in batch)
                {
                    if (!behaviour.IsAlive || behaviour.m_Started) continue;
                    if (!behaviour.m_GameObject.activeInHierarchy) { waiting.Add(behaviour); continue; }
                    behaviour.m_Started = true;
                    Call(behaviour, MessagesOf(behaviour.GetType()).Start);
                }
            }
            s_Unstarted = waiting;

            int count = s_Behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour behaviour = s_Behaviours[i];
                // Unlike Unity, which skips Update on a disabled behaviour, this stub never checks
                // whether a behaviour is enabled; only a finished Start, being alive and an active
                // object decide.
                if (!behaviour.m_Started || !behaviour.IsAlive || !behaviour.m_GameObject.activeInHierarchy) continue;
                Call(behaviour, MessagesOf(behaviour.GetType()).Update);
            }

            RunCoroutines();

            for (int i = 0; i < s_DestroyQueue.Count; i++) DestroyNow(s_DestroyQueue[i]);
            s_DestroyQueue.Clear();

            SceneManagement.SceneManager.LoadPending();
            Compact();
        }

        private static void Compact()
        {
            if (!s_Dirty) return;
            s_Dirty = false;
            SceneObjects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => !b.IsAlive);
        }

        // Everything in the scene goes: scene change and Host.Reset.
        internal static void DestroyScene()
        {
            foreach (GameObject gameObject in SceneObjects)
            {
                gameObject.m_Destroyed = true;
                foreach (Component component in gameObject.m_Components) component.m_Destroyed = true;
            }
            SceneObjects.Clear();
            s_Behaviours.Clear();
            s_Unstarted.Clear();
            s_AwakePending.Clear();
            s_DestroyQueue.Clear();
            foreach (Coroutine coroutine in s_Coroutines) coroutine.m_Done = true;
            s_Coroutines.Clear();
        }

        internal static void Reset()
        {
            DestroyScene();
            s_AwakeHold = 0;
            s_TemplateDepth = 0;
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, bool immediate)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            if (immediate) DestroyNow(obj);
            else s_DestroyQueue.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            switch (obj)
            {
                case GameObject gameObject:
                    DestroyGameObject(gameObject);
                    gameObject.m_Transform.m_Parent?.m_Children.Remove(gameObject.m_Transform);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component component:
                    component.m_Destroyed = true;
                    component.m_GameObject.m_Components.Remove(component);
                    if (component is MonoBehaviour behaviour) StopCoroutines(behaviour);
                    s_Dirty = true;
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        private static void DestroyGameObject(GameObject gameObject)
        {
            foreach (Transform child in gameObject.m_Transform.m_Children) DestroyGameObject(child.m_GameObject);
            foreach (Component component in gameObject.m_Components)
            {
                component.m_Destroyed = true;
                if (component is MonoBehaviour behaviour) StopCoroutines(behaviour);
            }
            gameObject.m_Destroyed = true;
            s_Dirty = true;
        }

        // ---- instantiate ----

        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject root = original as GameObject ?? (original as Component)?.m_GameObject;
            if (root == null) return (T)SerializedFields.CloneAsset(original);

            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component from, Component to)>();
            HoldAwake();
            try
            {
                GameObject clone = CloneHierarchy(root, map, pairs);
                clone.name = root.name + "(Clone)";
                Transform from = root.m_Transform, to = clone.m_Transform;
                if (parent != null)
                {
                    to.SetParent(parent, false);
                }
                else
                {
                    to.m_LocalPosition = from.position;
                    to.m_LocalRotation = from.rotation;
                }
                foreach ((Component source, Component target) in pairs) SerializedFields.CopyFields(source, target, map);
                return (T)map[original];
            }
            finally
            {
                ReleaseAwake();
            }
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var clone = new GameObject(source.name);
            clone.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = clone;
            Transform from = source.m_Transform;
            Transform to = from is RectTransform fromRect ? CloneRect(clone, fromRect) : clone.m_Transform;
            to.m_LocalPosition = from.m_LocalPosition;
            to.m_LocalRotation = from.m_LocalRotation;
            to.m_LocalScale = from.m_LocalScale;
            map[from] = to;

            foreach (Component component in source.m_Components)
            {
                if (component is Transform) continue;
                Component copy = clone.CreateComponent(component.GetType());
                map[component] = copy;
                pairs.Add((component, copy));
            }
            foreach (Component copy in clone.m_Components.ToArray())
                if (!(copy is Transform)) OnComponentAdded(copy);

            foreach (Transform child in from.m_Children)
            {
                GameObject childClone = CloneHierarchy(child.m_GameObject, map, pairs);
                childClone.m_Transform.m_Parent = to;
                to.m_Children.Add(childClone.m_Transform);
            }
            return clone;
        }

        private static RectTransform CloneRect(GameObject clone, RectTransform from)
        {
            RectTransform to = clone.MakeRectTransform();
            to.CopyRectFrom(from);
            return to;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.IsAlive || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(owner, routine);
            s_Coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in s_Coroutines)
                if (coroutine.m_Owner == owner) coroutine.m_Done = true;
        }

        // Runs the coroutine up to its next yield (a nested IEnumerator runs inside it).
        private static void Step(Coroutine coroutine)
        {
            while (!coroutine.m_Done)
            {
                IEnumerator top = coroutine.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    coroutine.m_Done = true;
                    Report(e);
                    return;
                }
                if (!moved)
                {
                    coroutine.m_Stack.Pop();
                    if (coroutine.m_Stack.Count == 0) coroutine.m_Done = true;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    coroutine.m_Stack.Push(nested);
                    continue;
                }
                coroutine.m_Wait = current;
                coroutine.m_YieldFrame = Time.frameCount;
                coroutine.m_WaitUntil = current is WaitForSeconds w ? Time.s_Time + w.m_Seconds
                    : current is WaitForSecondsRealtime r ? Time.s_Time + r.m_Seconds : 0;
                return;
            }
        }

        private static bool Ready(Coroutine coroutine)
        {
            if (Time.frameCount <= coroutine.m_YieldFrame) return false;
            switch (coroutine.m_Wait)
            {
                case WaitForSeconds _:
                case WaitForSecondsRealtime _:
                    // WaitForSecondsRealtime is timed on the same Time.s_Time as WaitForSeconds in
                    // this stub, unlike Unity, where it counts unscaled real time.
                    return Time.s_Time >= coroutine.m_WaitUntil - 1e-6;
                case Coroutine other:
                    return other.m_Done;
                case AsyncOperation operation:
                    return operation.isDone;
                default:
                    return true;
            }
        }

        private static void RunCoroutines()
        {
            List<Coroutine> running = s_Coroutines;
            int count = running.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine coroutine = running[i];
                if (coroutine.m_Done) continue;
                if (!coroutine.m_Owner.IsAlive || !coroutine.m_Owner.m_GameObject.activeInHierarchy) { coroutine.m_Done = true; continue; }
                bool ready;
                try { ready = Ready(coroutine); }
                catch (Exception e) { coroutine.m_Done = true; Report(e); continue; }
                if (ready) Step(coroutine);
            }
            running.RemoveAll(c => c.m_Done);
        }
    }
}
