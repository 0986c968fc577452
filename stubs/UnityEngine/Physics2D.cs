// Plain stand-in for the Unity engine, so that the game's scripts can run here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Point queries against the 2D colliders of the scene.</summary>
    public static class Physics2D
    {
        /// <summary>
        /// A hit for every enabled collider on an active scene object whose shape holds origin, in the
        /// order the colliders were added. Only point casts (direction zero or distance 0) are served.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            if (direction.sqrMagnitude > 0f && distance > 0f)
                throw new NotSupportedException("This stand-in serves only point casts (direction zero or distance 0).");

            var hits = new List<RaycastHit2D>();
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (collider.isActiveAndEnabled && collider.OverlapPoint(origin))
                    hits.Add(new RaycastHit2D(collider));
            }
            return hits.ToArray();
        }
    }

    /// <summary>What a raycast found.</summary>
    public struct RaycastHit2D
    {
        readonly Collider2D _collider;

        internal RaycastHit2D(Collider2D collider)
        {
            _collider = collider;
        }

        public Collider2D collider { get { return _collider; } }
    }
}
