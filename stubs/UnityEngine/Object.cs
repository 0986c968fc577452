// Plain stand-in for the Unity engine, so that the game's scripts can run here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base of everything the engine keeps: a name, engine-style null checks, cloning and destroying.</summary>
    public class Object
    {
        static long s_nextId;

        internal long _id = NextId();
        internal bool _destroyed;
        internal bool _dontDestroyOnLoad;
        string _name = "";

        internal static long NextId() { return ++s_nextId; }

        public string name
        {
            get { return GetObjectName(); }
            set { SetObjectName(value); }
        }

        internal virtual string GetObjectName() { return _name; }
        internal virtual void SetObjectName(string value) { _name = value; }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return _id.GetHashCode();
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o._destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Host.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Host.Clone(original, parent);
        }

        public static void Destroy(Object obj)
        {
            Host.ScheduleDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Any live Object gets the flag here, with no check that it is a root GameObject;
            // Unity accepts only root GameObjects or components on them, and warns otherwise.
            if (!IsNull(target)) target._dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>Scene objects (active GameObjects and the components on them) of type T, in creation order.</summary>
        internal static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<Object>();
            if (typeof(T).IsAssignableFrom(typeof(GameObject)))
            {
                foreach (GameObject go in Host.s_gameObjects)
                    if (!go._destroyed && go.IsInScene && go.activeInHierarchy) result.Add(go);
            }
            foreach (Component c in Host.s_components)
            {
                if (c is T && !c._destroyed && c._gameObject.IsInScene && c._gameObject.activeInHierarchy)
                    result.Add(c);
            }
            // Sorting by _id puts matches in creation order, so FindObjectOfType always returns
            // the earliest-created match; Unity makes no promise about this order.
            result.Sort((a, b) => a._id.CompareTo(b._id));
            var array = new T[result.Count];
            for (int i = 0; i < array.Length; i++) array[i] = (T)result[i];
            return array;
        }
    }
}
