// Plain stand-in for the Unity engine, so that the game's scripts can run here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>
    /// What the Unity player and editor do, for the tests, the example and any run: sessions, frames,
    /// input, setting serialized fields, prefabs and resources. Not part of Unity's API.
    /// Exceptions thrown by game code in messages and coroutines are not swallowed: they reach the caller
    /// of Frame / AddComponent / SetActive / ... (Reset alone logs them and goes on).
    /// </summary>
    public static partial class Host
    {
        // ---------- engine state (creation order) ----------
        internal static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        internal static readonly List<Component> s_components = new List<Component>();
        static readonly List<Object> s_pendingDestroy = new List<Object>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static int s_resumeStamp;

        static partial void ResetEngineParts();
        static partial void BeginGuiFrame();

        // ---------- session ----------

        /// <summary>Ends the running session as quitting a player does and starts a clean one.</summary>
        public static void Reset()
        {
            List<Behaviour> behaviours = SceneBehaviours();
            foreach (Behaviour b in behaviours)
                if (b._live && !b._destroyed) Safely(b, "OnApplicationQuit");
            Application.isPlaying = false;
            foreach (Behaviour b in behaviours)
            {
                StopCoroutinesOf(b);
                if (b._live && !b._destroyed)
                {
                    b._live = false;
                    Safely(b, "OnDisable");
                }
            }
            foreach (Behaviour b in behaviours)
                if (b._awakened && !b._destroyed) Safely(b, "OnDestroy");

            foreach (GameObject go in s_gameObjects) go._destroyed = true;
            foreach (Component c in s_components)
            {
                c._destroyed = true;
                if (c is Behaviour b) b._live = false;
            }
            s_gameObjects.Clear();
            s_components.Clear();
            s_pendingDestroy.Clear();
            foreach (Coroutine c in s_coroutines) c._done = true;
            s_coroutines.Clear();

            Time.Reset();
            Input.Reset();
            Resources.s_assets.Clear();
            Application.ResetSettings();
            Debug.isDebugBuild = true;
            ResetEngineParts();
            Application.isPlaying = true;
        }

        static void Safely(object target, string message)
        {
            try
            {
                CallMessage(target, message);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Host.Reset: " + target.GetType().Name + "." + message + " threw " + e);
            }
        }

        /// <summary>One frame: the steps numbered below, in order.</summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            // 1. time
            Time.s_frameCount++;
            // Unlike Unity's player loop, this frame has no FixedUpdate or LateUpdate step, so
            // those methods are never called.
            Time.s_unscaledDeltaTime = deltaTime;
            Time.s_deltaTime = deltaTime * Time.s_timeScale;
            Time.s_time += Time.s_deltaTime;

            // 2. Start
            foreach (Behaviour b in SceneBehaviours())
            {
                if (b._started || !b._live || b._destroyed) continue;
                b._started = true;
                object result = CallMessage(b, "Start");
                if (result is IEnumerator routine && b is MonoBehaviour mb && mb.gameObject.activeInHierarchy)
                    StartCoroutine(mb, routine);
            }

            // 3. Update (Animator and AudioSource advance here too)
            foreach (Behaviour b in SceneBehaviours())
                if (b._started && b._live && !b._destroyed) CallMessage(b, "Update");

            // 4. coroutines
            ResumeCoroutines();

            // 5. OnGUI
            BeginGuiFrame();
            // Unity may call OnGUI several times a frame, once per GUI event; this stub calls it
            // once per frame.
            foreach (Behaviour b in SceneBehaviours())
                if (b._started && b._live && !b._destroyed) CallMessage(b, "OnGUI");

            // 6. WaitForEndOfFrame
            ResumeEndOfFrame();

            // 7. Destroy
            DestroyPending();

            // 8. one-frame input
            Input.ClearFrameInput();
        }

        /// <summary>Frames until that much unscaled time has passed.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            double elapsed = 0;
            while (elapsed < seconds - 1e-6)
            {
                Frame(deltaTime);
                elapsed += deltaTime;
            }
        }

        /// <summary>Frames until done() (checked before the first frame and after each); false when maxSeconds of unscaled time ran out first.</summary>
        public static bool RunUntil(Func<bool> done, float maxSeconds, float deltaTime = 1f / 60f)
        {
            if (done()) return true;
            double elapsed = 0;
            while (elapsed < maxSeconds - 1e-6)
            {
                Frame(deltaTime);
                elapsed += deltaTime;
                if (done()) return true;
            }
            return false;
        }

        // ---------- input ----------

        public static Vector3 MouseScreenPosition
        {
            get { return Input.s_mousePosition; }
            set { Input.s_mousePosition = value; }
        }

        /// <summary>Input.GetMouseButtonDown(button) is true until the end of the next frame.</summary>
        public static void PressMouse(int button) { Input.s_mouseDown.Add(button); }

        /// <summary>Input.GetMouseButtonUp(button) is true until the end of the next frame.</summary>
        public static void ReleaseMouse(int button) { Input.s_mouseUp.Add(button); }

        /// <summary>Input.GetKeyUp(key) is true until the end of the next frame.</summary>
        public static void ReleaseKey(KeyCode key) { Input.s_keyUp.Add(key); }

        // ---------- assets and fields ----------

        /// <summary>Sets a serialized field as the inspector and scene loading do, e.g. "_states[0]._name".</summary>
        public static void Set(object target, string path, object value)
        {
            Serializer.SetPath(target, path, value);
        }

        /// <summary>A GameObject outside the scene: no messages, not found; Instantiate makes an active scene copy.</summary>
        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name, true);
        }

        /// <summary>What Resources.Load&lt;T&gt;(path) returns.</summary>
        public static void AddResource(string path, Object asset)
        {
            Resources.s_assets[path] = asset;
        }

        /// <summary>All behaviours of scene objects (not destroyed; enabled or not, on active objects or not), in creation order.</summary>
        static List<Behaviour> SceneBehaviours()
        {
            var result = new List<Behaviour>();
            foreach (Component c in s_components)
                if (c is Behaviour b && !b._destroyed && b._gameObject.IsInScene) result.Add(b);
            return result;
        }

        // ---------- messages ----------

        static readonly Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The parameterless method of that name on the runtime type or its bases (any visibility, most derived first).</summary>
        static MethodInfo FindMessage(Type type, string name)
        {
            lock (s_messages)
            {
                if (s_messages.TryGetValue((type, name), out MethodInfo cached)) return cached;
                MethodInfo found = null;
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
                    found = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
                s_messages[(type, name)] = found;
                return found;
            }
        }

        /// <summary>Calls the engine message (e.g. "OnDrawGizmos") on target if its type declares it; returns what it returned.</summary>
        internal static object CallMessage(object target, string name)
        {
            MethodInfo method = FindMessage(target.GetType(), name);
            if (method == null) return null;
            try
            {
                return method.Invoke(target, null);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                // Unity would log an exception thrown by a message and go on to the next one; here
                // the exception leaves the message loop and reaches the caller with its original
                // stack trace.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        // ---------- components and life cycle ----------

        /// <summary>Makes and attaches a component (serializer defaults applied), without messages.</summary>
        internal static Component CreateComponent(GameObject go, Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component._gameObject = go;
            go._components.Add(component);
            s_components.Add(component);
            Serializer.ApplyDefaults(component);
            return component;
        }

        /// <summary>Brings a behaviour's messages up to date: Awake the first time its object is active in the scene, OnEnable / OnDisable.</summary>
        internal static void Refresh(Behaviour b)
        {
            if (b._destroyed || b._gameObject == null) return;
            GameObject go = b._gameObject;
            bool active = go.IsInScene && go.activeInHierarchy;
            if (!active)
            {
                StopCoroutinesOf(b);
                if (b._live)
                {
                    b._live = false;
                    CallMessage(b, "OnDisable");
                }
                return;
            }
            if (!b._awakened)
            {
                b._awakened = true;
                CallMessage(b, "Awake");
                Refresh(b); // Awake may have changed things
                return;
            }
            if (b._enabled && !b._live)
            {
                b._live = true;
                CallMessage(b, "OnEnable");
            }
            else if (!b._enabled && b._live)
            {
                b._live = false;
                CallMessage(b, "OnDisable");
            }
        }

        /// <summary>Refresh for every behaviour of go and its children (after SetActive or a parent change).</summary>
        internal static void RefreshTree(GameObject go)
        {
            if (go == null || go._destroyed) return;
            foreach (Component c in go._components.ToArray())
                if (c is Behaviour b) Refresh(b);
            foreach (Transform child in go.transform._children.ToArray())
                RefreshTree(child._gameObject);
        }

        // ---------- Instantiate ----------

        /// <summary>A scene copy of a GameObject, or of a component's GameObject (then the copy's component).</summary>
        internal static Object Clone(Object original, Transform parent)
        {
            if (original is GameObject go) return CloneHierarchy(go, parent, out _);
            var component = (Component)original;
            CloneHierarchy(component._gameObject, parent, out Dictionary<Object, Object> map);
            return map[component];
        }

        static GameObject CloneHierarchy(GameObject original, Transform parent, out Dictionary<Object, Object> map)
        {
            var objects = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            map = objects;
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneObjects(original, objects, pairs);
            root.name = original.name + "(Clone)";

            Func<Object, Object> remap = o => objects.TryGetValue(o, out Object copy) ? copy : o;
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                Serializer.CopyInto(pair.Key, pair.Value, remap);
                if (pair.Key is Behaviour source) ((Behaviour)pair.Value)._enabled = source._enabled;
                Serializer.ApplyDefaults(pair.Value);
            }

            if (parent != null)
            {
                root.transform._parent = parent;
                parent._children.Add(root.transform);
            }
            RefreshTree(root);
            return root;
        }

        static GameObject CloneObjects(GameObject original, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var copy = new GameObject(original.name, false);
            copy.tag = original.tag;
            copy._activeSelf = original._activeSelf;
            Transform from = original.transform, to = copy.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            map[original] = copy;
            map[from] = to;
            foreach (Component c in original._components)
            {
                if (c is Transform || c._destroyed) continue;
                Component made = CreateComponent(copy, c.GetType());
                map[c] = made;
                pairs.Add(new KeyValuePair<Component, Component>(c, made));
            }
            foreach (Transform child in from._children)
            {
                GameObject childCopy = CloneObjects(child._gameObject, map, pairs);
                childCopy.transform._parent = to;
                to._children.Add(childCopy.transform);
            }
            return copy;
        }

        // ---------- Destroy ----------

        internal static void ScheduleDestroy(Object obj)
        {
            if (!obj) return;
            foreach (Object pending in s_pendingDestroy)
                if (ReferenceEquals(pending, obj)) return;
            s_pendingDestroy.Add(obj);
        }

        static void DestroyPending()
        {
            while (s_pendingDestroy.Count > 0)
            {
                Object[] batch = s_pendingDestroy.ToArray();
                s_pendingDestroy.Clear();
                foreach (Object obj in batch) DestroyNow(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Component component:
                    DestroyComponent(component);
                    break;
                case ScriptableObject _:
                    CallMessage(obj, "OnDisable");
                    CallMessage(obj, "OnDestroy");
                    obj._destroyed = true;
                    break;
                default:
                    obj._destroyed = true;
                    break;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            var tree = new List<GameObject>();
            CollectTree(go, tree);
            var behaviours = new List<Behaviour>();
            foreach (GameObject g in tree)
                foreach (Component c in g._components)
                    if (c is Behaviour b && !b._destroyed) behaviours.Add(b);

            foreach (Behaviour b in behaviours)
            {
                StopCoroutinesOf(b);
                if (b._live)
                {
                    b._live = false;
                    CallMessage(b, "OnDisable");
                }
            }
            foreach (Behaviour b in behaviours)
                if (b._awakened) CallMessage(b, "OnDestroy");

            Transform parent = go.transform._parent;
            if (parent != null) parent._children.Remove(go.transform);
            foreach (GameObject g in tree)
            {
                g._destroyed = true;
                foreach (Component c in g._components)
                {
                    c._destroyed = true;
                    s_components.Remove(c);
                }
                s_gameObjects.Remove(g);
            }
        }

        static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform._children) CollectTree(child._gameObject, tree);
        }

        static void DestroyComponent(Component component)
        {
            if (component is Behaviour b)
            {
                StopCoroutinesOf(b);
                if (b._live)
                {
                    b._live = false;
                    CallMessage(b, "OnDisable");
                }
                if (b._awakened) CallMessage(b, "OnDestroy");
            }
            component._destroyed = true;
            component._gameObject._components.Remove(component);
            s_components.Remove(component);
        }

        // ---------- coroutines ----------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            GameObject go = owner._gameObject;
            if (owner._destroyed || go == null || !go.IsInScene || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(owner, routine);
            s_coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(Coroutine coroutine)
        {
            for (Coroutine c = coroutine; c != null && !c._done; c = c._nested) c._done = true;
        }

        static void StopCoroutinesOf(Behaviour owner)
        {
            foreach (Coroutine c in s_coroutines)
                if (ReferenceEquals(c._owner, owner)) c._done = true;
        }

        /// <summary>Runs the coroutine to its next yield and notes what it waits for.</summary>
        static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c._routine.MoveNext();
            }
            catch
            {
                c._done = true;
                throw;
            }
            if (c._done) return; // stopped while it ran
            if (!more)
            {
                c._done = true;
                return;
            }
            object yielded = c._routine.Current;
            c._yieldFrame = Time.s_frameCount;
            c._child = null;
            c._nested = null;
            c._custom = null;
            switch (yielded)
            {
                case WaitForSeconds wait:
                    c._wait = Coroutine.Wait.Seconds;
                    c._resumeTime = Time.s_time + wait._seconds;
                    break;
                case WaitForEndOfFrame _:
                    c._wait = Coroutine.Wait.EndOfFrame;
                    break;
                case Coroutine other:
                    c._wait = Coroutine.Wait.Child;
                    c._child = other;
                    break;
                case CustomYieldInstruction custom:
                    c._wait = Coroutine.Wait.Custom;
                    c._custom = custom;
                    break;
                case IEnumerator nested:
                    var child = new Coroutine(c._owner, nested);
                    s_coroutines.Add(child);
                    c._wait = Coroutine.Wait.Child;
                    c._child = child;
                    c._nested = child;
                    Step(child);
                    break;
                default:
                    c._wait = Coroutine.Wait.NextFrame;
                    break;
            }
        }

        static bool Ready(Coroutine c)
        {
            bool laterFrame = c._yieldFrame < Time.s_frameCount;
            switch (c._wait)
            {
                case Coroutine.Wait.NextFrame: return laterFrame;
                case Coroutine.Wait.Seconds: return laterFrame && Time.s_time + 1e-6 >= c._resumeTime;
                case Coroutine.Wait.Custom: return laterFrame && !c._custom.keepWaiting;
                case Coroutine.Wait.Child: return c._child._done;
                default: return false;
            }
        }

        static void ResumeCoroutines()
        {
            int stamp = ++s_resumeStamp;
            foreach (Coroutine c in s_coroutines.ToArray())
                if (!c._done && c._resumeStamp != stamp && Ready(c)) Resume(c, stamp);
            s_coroutines.RemoveAll(c => c._done);
        }

        static void Resume(Coroutine c, int stamp)
        {
            c._resumeStamp = stamp;
            Step(c);
            if (!c._done) return;
            // those waiting on it go on in this frame
            foreach (Coroutine waiting in s_coroutines.ToArray())
                if (!waiting._done && waiting._resumeStamp != stamp && waiting._wait == Coroutine.Wait.Child
                    && ReferenceEquals(waiting._child, c))
                    Resume(waiting, stamp);
        }

        static void ResumeEndOfFrame()
        {
            var waiting = new List<Coroutine>();
            foreach (Coroutine c in s_coroutines)
                if (!c._done && c._wait == Coroutine.Wait.EndOfFrame) waiting.Add(c);
            foreach (Coroutine c in waiting)
                if (!c._done && c._wait == Coroutine.Wait.EndOfFrame) Step(c);
            s_coroutines.RemoveAll(c => c._done);
        }
    }
}
