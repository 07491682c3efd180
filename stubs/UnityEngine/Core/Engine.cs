// Stand-in-only entry of the engine: runs frames, registers scene builders, and holds the object runtime.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The engine's part, driven by the host (the example or a test): frames, scenes and a full reset.</summary>
    public static class Engine
    {
        private static readonly List<GameObject> gameObjects = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly List<Action> deferred = new List<Action>();
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();

        [ThreadStatic]
        internal static GameObject constructing;

        #region Host API

        /// <summary>Registers the builder that creates the objects of a scene when SceneManager loads it.</summary>
        public static void RegisterScene(string name, Action build)
        {
            sceneBuilders[name] = build;
        }

        /// <summary>Runs one frame: time, scene operations, Start, Update, coroutines, LateUpdate, end of frame, destroys, input.
        /// The host's input (a finger on the UI) is handled in the frame's Update, as the event system handles it.</summary>
        public static void RunFrame(float deltaTime, Action input = null)
        {
            Time.Advance(deltaTime);
            foreach (Action action in deferred.ToArray())
            {
                deferred.Remove(action);
                action();
            }
            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                if (!behaviour.started && behaviour.isActiveAndEnabled && !behaviour.isDestroyed)
                {
                    behaviour.started = true;
                    object result = Messages.Send(behaviour, "Start");
                    if (result is IEnumerator routine)
                    {
                        behaviour.StartCoroutine(routine);
                    }
                }
            }
            input?.Invoke();
            // This loop sends only Update and LateUpdate, with no FixedUpdate, OnGUI or rendering
            // callbacks, all of which Unity's player loop also sends.
            Broadcast("Update");
            Coroutines.Resume(false);
            Broadcast("LateUpdate");
            Coroutines.Resume(true);
            foreach (KeyValuePair<Object, float> pending in pendingDestroys.Where(p => p.Value <= Time.time).ToArray())
            {
                pendingDestroys.Remove(pending);
                DestroyNow(pending.Key);
            }
            gameObjects.RemoveAll(go => go.isDestroyed);
            Input.EndFrame();
        }

        #endregion

        internal static void Register(GameObject go)
        {
            gameObjects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            return gameObjects.Where(go => !go.isDestroyed).ToArray();
        }

        internal static void Defer(Action action)
        {
            deferred.Add(action);
        }

        private static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            return LiveGameObjects().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                if (behaviour.started && !behaviour.isDestroyed && behaviour.isActiveAndEnabled)
                {
                    Messages.Send(behaviour, message);
                }
            }
        }

        /// <summary>Sends an application message (pause, focus, quit) to every awake behaviour of an active object.</summary>
        internal static void BroadcastApplication(string message, params object[] arguments)
        {
            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                if (behaviour.awoken && !behaviour.isDestroyed && behaviour.isActiveAndEnabled)
                {
                    Messages.Send(behaviour, message, arguments);
                }
            }
        }

        #region Components and activation

        internal static Component CreateComponent(GameObject go, Type type)
        {
            GameObject previous = constructing;
            constructing = go;
            try
            {
                Component component = (Component)Activator.CreateInstance(type, true);
                component.gameObject = go;
                go.components.Add(component);
                return component;
            }
            finally
            {
                constructing = previous;
            }
        }

        internal static Component AddComponent(GameObject go, Type type, bool fillBlanks)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return type.IsInstanceOfType(go.transform) ? go.transform : ReplaceTransform(go, type);
            }
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && go.GetComponent(required) == null)
                    {
                        AddComponent(go, required, fillBlanks);
                    }
                }
            }
            Component component = CreateComponent(go, type);
            if (go.isAsset)
            {
                if (fillBlanks)
                {
                    Serializer.FillBlanks(component);
                }
            }
            else if (component is MonoBehaviour behaviour)
            {
                behaviour.needsBlanks = fillBlanks;
                if (go.activeInHierarchy)
                {
                    Awaken(behaviour);
                }
            }
            return component;
        }

        private static Transform ReplaceTransform(GameObject go, Type type)
        {
            Transform old = go.transform;
            Transform replacement = (Transform)CreateComponent(go, type);
            go.components.Remove(replacement);
            go.components[go.components.IndexOf(old)] = replacement;
            replacement.CopyFrom(old);
            go.transform = replacement;
            old.isDestroyed = true;
            return replacement;
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset || go.isDestroyed)
            {
                return;
            }
            bool isActive = go.activeInHierarchy;
            if (isActive && !wasActive)
            {
                Activate(go);
            }
            else if (wasActive && !isActive)
            {
                Deactivate(go);
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && go.activeInHierarchy)
                {
                    Awaken(behaviour);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf && go.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        private static void Awaken(MonoBehaviour behaviour)
        {
            if (behaviour.isDestroyed)
            {
                return;
            }
            if (behaviour.needsBlanks)
            {
                behaviour.needsBlanks = false;
                foreach (GameObject blank in Serializer.FillBlanks(behaviour))
                {
                    BringToLife(blank);
                }
            }
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Messages.Send(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.enabledCalled && !behaviour.isDestroyed && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.enabledCalled = true;
                Messages.Send(behaviour, "OnEnable");
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (component is MonoBehaviour behaviour)
                {
                    Coroutines.Stop(behaviour, c => true);
                    if (behaviour.enabledCalled)
                    {
                        behaviour.enabledCalled = false;
                        Messages.Send(behaviour, "OnDisable");
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        internal static void EnabledChanged(Behaviour component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour == null || !behaviour.awoken || behaviour.gameObject.isAsset || !behaviour.gameObject.activeInHierarchy)
            {
                return;
            }
            if (behaviour.enabled && !behaviour.enabledCalled)
            {
                behaviour.enabledCalled = true;
                Messages.Send(behaviour, "OnEnable");
            }
            else if (!behaviour.enabled && behaviour.enabledCalled)
            {
                behaviour.enabledCalled = false;
                Messages.Send(behaviour, "OnDisable");
            }
        }

        /// <summary>Makes an inert hierarchy (a clone or a built object) part of the running scene and wakes it.</summary>
        internal static void BringToLife(GameObject root)
        {
            foreach (GameObject go in root.SelfAndDescendants(true))
            {
                go.isAsset = false;
                go.sceneHandle = root.sceneHandle;
                Register(go);
            }
            if (root.activeInHierarchy)
            {
                Activate(root);
            }
        }

        #endregion

        #region Destroy

        internal static void QueueDestroy(Object obj, float delay)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case null:
                    return;
                case Object o when o.isDestroyed:
                    return;
                case GameObject go:
                    Transform parent = go.transform.parent;
                    if (!go.isAsset && go.activeInHierarchy)
                    {
                        Deactivate(go);
                    }
                    DestroyTree(go);
                    if (parent != null)
                    {
                        parent.children.Remove(go.transform);
                    }
                    return;
                case Transform transform:
                    Debug.LogError("Can't destroy Transform component of '" + transform.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    return;
                case Component component:
                    if (component is MonoBehaviour behaviour)
                    {
                        Coroutines.Stop(behaviour, c => true);
                        if (behaviour.enabledCalled)
                        {
                            behaviour.enabledCalled = false;
                            Messages.Send(behaviour, "OnDisable");
                        }
                        if (behaviour.awoken)
                        {
                            Messages.Send(behaviour, "OnDestroy");
                        }
                    }
                    component.isDestroyed = true;
                    component.gameObject.components.Remove(component);
                    return;
                default:
                    obj.isDestroyed = true;
                    return;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (component is MonoBehaviour behaviour)
                {
                    Coroutines.Stop(behaviour, c => true);
                    if (behaviour.awoken && !go.isAsset)
                    {
                        Messages.Send(behaviour, "OnDestroy");
                    }
                }
                component.isDestroyed = true;
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            go.isDestroyed = true;
        }

        #endregion
    }

    /// <summary>Finds and sends the engine's messages (Awake, Start, Update ...) by reflection, as Unity does.</summary>
    internal static class Messages
    {
        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int parameterCount = 0)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name + parameterCount);
            if (!cache.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition);
                }
                cache[key] = method;
            }
            return method;
        }

        internal static object Send(Object target, string name, params object[] arguments)
        {
            MethodInfo method = Find(target.GetType(), name, arguments.Length);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, arguments.Length == 0 ? null : arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
