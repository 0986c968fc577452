/*
 * Per-state seeking settings: which tags count as a waypoint, a seeking point local to the object,
 * and the radius around that point. WaypointSeekerComponent reads all three.
 */
using System;
using Belmera.Utils;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.WaypointSeeker
{
    [Serializable]
    public class WaypointSeekerComponentState : BaseComponentState<WaypointSeekerComponentStateType>
    {
        [SerializeField] private TagCollection _targetTags;
        /// <summary>
        /// The distance check uses &lt;=, so a radius of 0 matches only an object exactly on the
        /// seeking point.
        /// </summary>
        [SerializeField, Radius("_seekingPoint")] private float _seekingRadius;
        [SerializeField, DraggablePoint] private Vector3 _seekingPoint;

        public TagCollection TargetTags {
            get { return _targetTags; }
        }

        public float SeekingRadius {
            get { return _seekingRadius; }
        }

        public Vector3 SeekingPoint {
            get { return _seekingPoint; }
        }
    }
}
