// Plain stand-in for the Unity engine, so that the game's scripts can run here.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A part of a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } }

        public Transform transform { get { return _gameObject == null ? null : _gameObject.transform; } }

        internal override string GetObjectName() { return _gameObject == null ? base.GetObjectName() : _gameObject.name; }
        internal override void SetObjectName(string value) { if (_gameObject == null) base.SetObjectName(value); else _gameObject.name = value; }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
        /// <summary>
        /// In this stub inactive parents are searched too, unlike Unity's default.
        /// </summary>
        public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
    }
}
