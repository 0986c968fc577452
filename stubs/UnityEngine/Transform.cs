// Plain stand-in for the Unity engine, so that the game's scripts can run here.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Position, rotation and scale of a GameObject, and its place in the hierarchy.
    /// Plain math: a point p of this transform's space is at position + rotation * (scale ⊙ p) in the world,
    /// with rotation and scale composed along the parents (scale component-wise).
    /// </summary>
    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        Vector3 _localPosition;
        Quaternion _localRotation = Quaternion.identity;
        Vector3 _localScale = Vector3.one;
        bool _hasChanged = true;

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; MarkChanged(); }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; MarkChanged(); }
        }

        /// <summary>
        /// localRotation is internal in this stub, while Unity exposes it publicly.
        /// </summary>
        internal Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; MarkChanged(); }
        }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); MarkChanged(); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; MarkChanged(); }
        }

        /// <summary>The scale along the parents, multiplied component-wise.</summary>
        internal Vector3 WorldScale
        {
            get { return _parent == null ? _localScale : Scale(_parent.WorldScale, _localScale); }
        }

        public bool hasChanged
        {
            get { return _hasChanged; }
            set { _hasChanged = value; }
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public Transform GetChild(int index) { return _children[index]; }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Scale(WorldScale, point);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 s = WorldScale;
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            return new Vector3(Divide(local.x, s.x), Divide(local.y, s.y), Divide(local.z, s.z));
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (ReferenceEquals(newParent, _parent)) return;

            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            if (_parent != null) _parent._children.Remove(this);
            _parent = newParent;
            if (newParent != null) newParent._children.Add(this);
            // Only position and rotation are put back here, so a new parent's scale changes the
            // object's world scale. Unity, when worldPositionStays is true, also adjusts
            // localScale to keep the world scale.
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
            MarkChanged();
            Host.RefreshTree(_gameObject);
        }

        void MarkChanged()
        {
            _hasChanged = true;
            foreach (Transform child in _children) child.MarkChanged();
        }

        static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }
    }
}
