using System;
using System.Collections;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components
{
    /// <summary>
    /// Base class for all level object components.
    /// </summary>
    [RequireComponent(typeof(LevelObject))]
    public abstract class BaseComponent
        <TComponentState, TComponentStateType>
        : MonoBehaviour, IBaseComponent
        where TComponentState
        : BaseComponentState<TComponentStateType>
        where TComponentStateType : struct, IConvertible
    {
        /// <summary>
        /// List of availableComponent states.
        /// </summary>
        [SerializeField]
        private List<TComponentState> _componentStates;

        /// <summary>
        /// Is this component active or not.
        /// </summary>
        public bool Active { get; private set; }

        /// <summary>
        /// Current state of component.
        /// </summary>
        protected TComponentState CurrentState { get; private set; }

        /// <summary>
        /// List of availableComponent states.
        /// </summary>
        protected List<TComponentState> ComponentStates
        {
            get { return _componentStates; }
        }

        /// <summary>
        /// LevelObject of this Component.
        /// </summary>
        public LevelObject LevelObject { get; private set; }

        private Coroutine _activationCoroutine;
        
        /// <summary>
        /// MonoBehaviour Awake method.
        /// </summary>
        protected virtual void Awake()
        {
            LevelObject = GetComponent<LevelObject>();
        }

        /// <summary>
        /// Returns the first state whose list contains the name, or null if none does.
        /// </summary>
        protected TComponentState GetInnerStateForLevelObjectState(
            string levelObjectStateName)
        {
            foreach (TComponentState componentState in ComponentStates)
            {
                if (componentState.IsLevelObjectStateAffected(
                    levelObjectStateName))
                {
                    return componentState;
                }
            }

            return null;
        }

        #region PROTECTED

        /// <summary>
        /// Logical method for component activation.
        /// </summary>
        protected abstract void ActivateCurrentState();

        /// <summary>
        /// Method called when activation process is ended.
        /// </summary>
        protected abstract void OnActivationComplete();
        
        /// <summary>
        /// Logical method for component deactivation.
        /// </summary>
        protected abstract void DeactivateCurrentState();

        #endregion

        #region PRIVATE

        private void OnEnable()
        {
            EventManager.Instance
                .AddEventListener<LevelObjectEvent>(OnLevelObjectStateChanged);
        }

        private void OnDisable()
        {
            // Disabling the object ends the active state so its sounds and effects do not outlive
            // it.
            if (Active)
            {
                Deactivate();
            }

            EventManager.Instance
                ?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectStateChanged);
        }

        private void OnLevelObjectStateChanged(
            LevelObjectEvent baseEvent)
        {
            // Only state changes of this component's own level object are handled.
            if (baseEvent.Target == null ||
                baseEvent.Target != LevelObject ||
                baseEvent.EventSubtype !=
                LevelObjectEventType.StateChanged)
            {
                return;
            }

            CheckState(baseEvent.Target.CurrentStateName);
        }

        protected void CheckState(string levelObjectStateName)
        {
            foreach (TComponentState componentState in ComponentStates)
            {
                if (!componentState.IsLevelObjectStateAffected(
                    levelObjectStateName))
                {
                    continue;
                }

                // Staying in the same component state does nothing, so sounds are not restarted.
                if (CurrentState == componentState)
                {
                    return;
                }

                if (CurrentState != null)
                {
                    DeactivateCurrentState();
                }
                else
                {
                    Active = true;
                }

                Activate(componentState);
                return;
            }

            // A level object state that no component state covers deactivates the component, but
            // only if it was active.
            if (!Active)
            {
                return;
            }

            Deactivate();
        }

        private void Activate(TComponentState newState)
        {
            CurrentState = newState;
            ActivateCurrentState();
            // Completion is delayed until the end of the frame so that anything started this frame
            // is ready before the state is finished; a completion still pending for the state
            // before is dropped.
            StopActivation();
            _activationCoroutine = StartCoroutine(DelayedActivation());
        }

        private IEnumerator DelayedActivation()
        {
            yield return new WaitForEndOfFrame();
            OnActivationComplete();
        }

        private void StopActivation()
        {
            if (_activationCoroutine != null)
            {
                StopCoroutine(_activationCoroutine);
            }
        }

        private void Deactivate()
        {
            StopActivation();
            DeactivateCurrentState();
            Active = false;
            // The state is cleared last so that DeactivateCurrentState can still read it.
            CurrentState = null;
        }
        #endregion
    }
}
