// Part of the stand-in for Unity's engine, written for this project to run the game under .NET:
// the scene (objects, components, roots) and the component lifecycle.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    /// <summary>
    /// Tracks every scene object, root and component in creation order, and drives the script
    /// lifecycle. Adding a component to an active object in the scene runs Awake and OnEnable at
    /// once and queues Start. Activating or deactivating walks the subtree, calling Awake and
    /// OnEnable, or calling OnDisable and stopping coroutines. RunStarts and RunUpdates call Start
    /// and the per-frame methods from the player loop. Destroy queues objects, and ProcessDestroys
    /// later tears each down: OnDisable, then OnDestroy, then coroutines stopped and invokes
    /// cancelled. Objects outside the scene get none of these lifecycle calls.
    /// </summary>
    internal enum FramePhase { Idle, Start, Update, Coroutines, Tweens, LateUpdate, EndOfFrame, Destroy }

    /// <summary>
    /// Scene bookkeeping: every scene object and component in creation order, root order, pending
    /// Starts and Destroys, and the Awake/OnEnable/OnDisable/OnDestroy calls.
    /// </summary>
    internal static class Engine
    {
        static readonly List<GameObject> sceneObjects = new List<GameObject>();
        static readonly List<Transform> roots = new List<Transform>();
        static readonly List<Component> sceneComponents = new List<Component>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();

        internal static FramePhase phase = FramePhase.Idle;

        // ---- registration ----

        internal static void RegisterNewObject(GameObject go)
        {
            sceneObjects.Add(go);
            roots.Add(go.transform);
        }

        /// <summary>
        /// Puts an asset-built hierarchy (a fresh clone) into the scene, in hierarchy order.
        /// </summary>
        internal static void AddToScene(GameObject go)
        {
            go.inScene = true;
            sceneObjects.Add(go);
            if (go.transform.parent == null)
                roots.Add(go.transform);
            foreach (Component c in go.components)
                sceneComponents.Add(c);
            foreach (Transform child in go.transform.children)
                AddToScene(child.gameObject);
        }

        internal static void AddRoot(Transform t)
        {
            if (t.gameObject.inScene && !roots.Contains(t))
                roots.Add(t);
        }

        internal static void RemoveRoot(Transform t)
        {
            roots.Remove(t);
        }

        internal static List<Transform> RootList()
        {
            return roots;
        }

        internal static List<Transform> Roots()
        {
            return new List<Transform>(roots);
        }

        // ---- components ----

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type))
                throw new ArgumentException("AddComponent asking for invalid type " + type);
            if (typeof(Transform).IsAssignableFrom(type))
                return go.transform;
            if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
            {
                Debug.LogError("Cannot add component of type '" + type.Name + "': it is abstract.");
                return null;
            }
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && go.GetComponent(type) != null)
            {
                Debug.LogWarning("Can't add component '" + type.Name + "' to " + go.name + " because such a component is already added to the game object!");
                return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (go.GetComponent(req.m_Type0) == null)
                    AddComponent(go, req.m_Type0);

            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            c.AttachTo(go);
            go.components.Add(c);
            if (go.inScene)
            {
                sceneComponents.Add(c);
                if (c is MonoBehaviour mb && go.activeInHierarchy)
                    Awaken(mb);
            }
            return c;
        }

        // ---- lifecycle ----

        static void Awaken(MonoBehaviour mb)
        {
            if (!mb.awakeCalled)
            {
                mb.awakeCalled = true;
                Lifecycle.Call(mb, "Awake");
            }
            if (!mb.isDestroyed && mb.enabledFlag && !mb.enableCalled && mb.owner.activeInHierarchy)
                Enable(mb);
        }

        static void Enable(MonoBehaviour mb)
        {
            mb.enableCalled = true;
            if (!mb.startCalled && !mb.startQueued)
            {
                mb.startQueued = true;
                startQueue.Add(mb);
            }
            Lifecycle.Call(mb, "OnEnable");
        }

        static void Disable(MonoBehaviour mb)
        {
            mb.enableCalled = false;
            Lifecycle.Call(mb, "OnDisable");
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.isDestroyed || mb.owner == null || !mb.owner.inScene || !mb.owner.activeInHierarchy)
                return;
            if (mb.enabledFlag)
            {
                Awaken(mb);
            }
            else if (mb.enableCalled)
            {
                Disable(mb);
            }
        }

        internal static void OnActiveChanged(GameObject go, bool wasLive)
        {
            if (!go.inScene || go.isDestroyed)
                return;
            bool isLive = go.activeInHierarchy;
            if (isLive == wasLive)
                return;
            if (isLive)
                Activate(go);
            else
                Deactivate(go);
        }

        internal static void ActivateNew(GameObject go)
        {
            if (go.inScene && go.activeInHierarchy)
                Activate(go);
        }

        static void Activate(GameObject go)
        {
            if (go.isDestroyed || !go.activeInHierarchy)
                return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.isDestroyed && go.activeInHierarchy)
                    Awaken(mb);
            foreach (Transform child in go.transform.children.ToArray())
                Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            if (go.isDestroyed)
                return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.isDestroyed)
                {
                    if (mb.enableCalled)
                        Disable(mb);
                    Coroutines.StopAll(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                Deactivate(child.gameObject);
        }

        internal static void RunStarts()
        {
            for (int round = 0; round < 100 && startQueue.Count > 0; round++)
            {
                MonoBehaviour[] batch = startQueue.ToArray();
                startQueue.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.startQueued = false;
                    if (mb.startCalled || mb.isDestroyed || !mb.isActiveAndEnabled || !mb.owner.inScene)
                        continue;
                    mb.startCalled = true;
                    Lifecycle.Call(mb, "Start");
                }
            }
        }

        internal static void RunUpdates(string method)
        {
            foreach (Component c in sceneComponents.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || !mb.startCalled || mb.isDestroyed || !mb.isActiveAndEnabled)
                    continue;
                Lifecycle.Call(mb, method);
            }
        }

        internal static void SendToActive(string method, object arg)
        {
            foreach (Component c in sceneComponents.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.isDestroyed || !mb.awakeCalled || !mb.owner.activeInHierarchy)
                    continue;
                if (arg == null)
                    Lifecycle.Call(mb, method);
                else
                    Lifecycle.Call(mb, method, arg);
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj)
        {
            destroyQueue.Add(obj);
        }

        internal static void ProcessDestroys()
        {
            for (int round = 0; round < 100 && destroyQueue.Count > 0; round++)
            {
                Object[] due = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in due)
                    DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
                return;
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
            }
            else
            {
                obj.isDestroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && c.owner.inScene)
            {
                if (mb.enableCalled)
                    Disable(mb);
                if (mb.awakeCalled)
                    Lifecycle.Call(mb, "OnDestroy");
            }
            if (mb != null)
            {
                Coroutines.StopAll(mb);
                Invokes.Cancel(mb, null);
            }
            c.isDestroyed = true;
            c.owner.components.Remove(c);
            sceneComponents.Remove(c);
        }

        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> subtree = new List<GameObject>();
            Collect(go, subtree);
            if (go.inScene)
            {
                foreach (GameObject g in subtree)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb && !mb.isDestroyed && mb.enableCalled)
                            Disable(mb);
                foreach (GameObject g in subtree)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb && !mb.isDestroyed && mb.awakeCalled)
                            Lifecycle.Call(mb, "OnDestroy");
            }
            foreach (GameObject g in subtree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        Coroutines.StopAll(mb);
                        Invokes.Cancel(mb, null);
                    }
                    c.isDestroyed = true;
                    sceneComponents.Remove(c);
                }
                g.isDestroyed = true;
                sceneObjects.Remove(g);
            }
            Transform t = go.transform;
            if (t.parentTransform != null)
                t.parentTransform.children.Remove(t);
            else
                roots.Remove(t);
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.children.ToArray())
                Collect(child.gameObject, list);
        }

        // ---- finding ----

        internal static List<Object> FindObjects(Type type, bool includeInactive)
        {
            List<Object> result = new List<Object>();
            if (typeof(GameObject).IsAssignableFrom(type))
            {
                foreach (GameObject go in sceneObjects)
                    if (!go.isDestroyed && (includeInactive || go.activeInHierarchy))
                        result.Add(go);
                return result;
            }
            foreach (Component c in sceneComponents)
                if (!c.isDestroyed && type.IsInstanceOfType(c) && (includeInactive || c.owner.activeInHierarchy))
                    result.Add(c);
            return result;
        }

        internal static GameObject FindGameObject(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            bool fromRoot = name.StartsWith("/");
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            string rest = slash < 0 ? null : path.Substring(slash + 1);

            List<Transform> candidates = new List<Transform>();
            foreach (Transform root in roots.ToArray())
                if (root.gameObject.activeInHierarchy && root.name == first)
                    candidates.Add(root);
            if (!fromRoot)
                foreach (Transform root in roots.ToArray())
                    CollectNamed(root, first, candidates);
            foreach (Transform start in candidates)
            {
                Transform found = rest == null ? start : start.Find(rest);
                if (found != null && found.gameObject.activeInHierarchy)
                    return found.gameObject;
            }
            return null;
        }

        static void CollectNamed(Transform t, string name, List<Transform> list)
        {
            if (!t.gameObject.activeInHierarchy)
                return;
            if (t.name == name && !list.Contains(t))
                list.Add(t);
            foreach (Transform child in t.children)
                CollectNamed(child, name, list);
        }

        // ---- reset ----

        internal static void Reset()
        {
            foreach (GameObject go in sceneObjects)
            {
                foreach (Component c in go.components)
                    c.isDestroyed = true;
                go.isDestroyed = true;
            }
            sceneObjects.Clear();
            roots.Clear();
            sceneComponents.Clear();
            startQueue.Clear();
            destroyQueue.Clear();
            phase = FramePhase.Idle;
        }
    }
}
