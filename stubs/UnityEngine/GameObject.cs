// Plain stand-in for the Unity engine, so that the game's scripts can run here.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>An object in the scene: a name, a tag, an active flag, a Transform and components.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _isAsset;   // made by Host.CreatePrefab: outside the scene
        Transform _transform;

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool isAsset)
        {
            this.name = name;
            _isAsset = isAsset;
            Host.s_gameObjects.Add(this);
            _transform = (Transform)Host.CreateComponent(this, typeof(Transform));
        }

        public Transform transform { get { return _transform; } }

        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Any string is accepted here, while Unity throws when a tag that is not defined in the
        /// project is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t._parent)
                    if (!t._gameObject._activeSelf) return false;
                return true;
            }
        }

        /// <summary>True when the root of this object's hierarchy is not a prefab (asset).</summary>
        internal bool IsInScene
        {
            get
            {
                Transform t = _transform;
                while (t._parent != null) t = t._parent;
                return !t._gameObject._isAsset && !_destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            Host.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return _transform;

            Type disallowing = DisallowingType(componentType);
            if (disallowing != null)
            {
                foreach (Component existing in _components)
                {
                    if (disallowing.IsInstanceOfType(existing))
                    {
                        Debug.LogError("Can't add component '" + componentType.Name + "' to " + name +
                                       " because such a component is already added to the game object!");
                        return null;
                    }
                }
            }

            foreach (RequireComponent require in componentType.GetCustomAttributes<RequireComponent>(true))
            {
                foreach (Type required in require.RequiredTypes)
                {
                    if (required == null || required == componentType) continue;
                    if (FindComponent(required) == null && !required.IsAbstract && !required.IsInterface)
                        AddComponent(required);
                }
            }

            Component component = Host.CreateComponent(this, componentType);
            if (component is Behaviour behaviour) Host.Refresh(behaviour);
            return component;
        }

        static Type DisallowingType(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
                if (t.IsDefined(typeof(DisallowMultipleComponent), false)) return t;
            return null;
        }

        Component FindComponent(Type type)
        {
            foreach (Component c in _components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
                if (c is T found) return found;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            foreach (Component c in _components)
                if (c is T found) result.Add(found);
            return result.ToArray();
        }

        /// <summary>
        /// This stub checks every object up the chain, active or not; Unity's GetComponentInParent
        /// by default returns only components on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t._parent)
            {
                T found = t._gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go._components)
                if (c is T found) result.Add(found);
            foreach (Transform child in go._transform._children)
                Collect(child._gameObject, includeInactive, result);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// An undefined tag just gives an empty array here, while Unity throws for a tag that is
        /// not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var result = new List<GameObject>();
            foreach (GameObject go in Host.s_gameObjects)
                if (!go._destroyed && go.tag == tag && go.IsInScene && go.activeInHierarchy) result.Add(go);
            return result.ToArray();
        }
    }
}
