using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace Belmera.Game.LevelObject.Components
{
    /// <summary>
    /// Inner state of component for concrete state name levelObject.
    /// </summary>
    [Serializable]
    public abstract class BaseComponentState<TComponentStateType>
        where TComponentStateType : struct, IConvertible
    {
        /// <summary>
        /// States for which this state is active.
        /// </summary>
        [SerializeField]
        [StatesListSelector]
        private LevelObjectStatesList _levelObjectStatesList;

        /// <summary>
        /// Gets type of state.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("_workStateType")]
        [FormerlySerializedAs("_waypointsUnblockType")]
        [FormerlySerializedAs("_runnerStateType")]
        [FormerlySerializedAs("_passengerStateType")]
        private TComponentStateType _stateType;

        /// <summary>
        /// Gets type of state.
        /// </summary>
        public TComponentStateType StateType
        {
            get { return _stateType; }
        }

        /// <summary>
        /// Check is state is affected by state name of level object.
        /// </summary>
        /// <param name="stateName">State name to check.</param>
        /// <returns>Is state is affected by state name.</returns>
        public bool IsLevelObjectStateAffected(string stateName)
        {
            // A state name can match more than one component state. Callers use the first match.
            return _levelObjectStatesList.Contains(stateName);
        }
    }
}
