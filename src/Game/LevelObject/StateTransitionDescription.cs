/*
 * Serialized target of one transition: the state to enter, an optional prefab to spawn in place of
 * the owner, and a position offset that is added before the switch.
 */
using System;
using UnityEngine;

namespace Belmera.Game.LevelObject
{
    [Serializable]
    public class StateTransitionDescription
    {
        [SerializeField]
        private GameObject _targetLevelObject;

        /// <summary>
        /// A null or empty name makes the owner destroy itself.
        /// </summary>
        [SerializeField, StatesListSelector("_targetLevelObject")]
        private string _targetStateName;

        [SerializeField]
        private Vector3 _transformOffset;

        public string TargetStateName
        {
            get { return _targetStateName; }
        }

        public GameObject TargetLevelObject
        {
            get { return _targetLevelObject; }
        }

        public Vector3 TransformOffset
        {
            get { return _transformOffset; }
        }
    }
}
