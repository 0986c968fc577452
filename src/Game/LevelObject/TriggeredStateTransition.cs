/*
 * Links one trigger to a list of possible targets for a level object state transition.
 * SetupTriggerHandler builds the handler, bound to the owner for owner-mode triggers. Setting
 * Active to true starts the handler and listens for its events; setting it to false stops the
 * handler and unsubscribes. When its own handler completes, the transition dispatches
 * TriggersComplete, which LevelObject turns into a state change if the transition belongs to the
 * current state.
 */
using System;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Utils;
using UnityEngine;
using UnityEngine.Serialization;

namespace Belmera.Game.LevelObject
{
    [Serializable]
    public class TriggeredStateTransition
    {
        [SerializeField, Obsolete("Remove after RescueTeam")]
        private List<BaseTrigger> _triggers;

        [SerializeField]
        private BaseTrigger _trigger;

        [SerializeField, FormerlySerializedAs("_transitions")]
        private List<StateTransitionDescription> _states;

        private ITriggerHandler _triggerHandler;

        public bool Active
        {
            set
            {
                if (value)
                {
                    // A transition with no targets is never started, so it cannot complete.
                    if (_states == null || _states.Count == 0)
                    {
                        return;
                    }

                    EventManager.Instance.AddEventListener<TriggerHandlerEvent>(OnTriggerEvent);
                    _triggerHandler.Start();

                    return;
                }

                _triggerHandler.Stop();

                EventManager.Instance.RemoveEventListener<TriggerHandlerEvent>(OnTriggerEvent);
            }
        }

        public StateTransitionDescription TransitionDescription
        {
            // Each read picks one target at random; with three entries each has a one-in-three
            // chance, and two reads may differ.
            get { return _states[UnityEngine.Random.Range(0, _states.Count)]; }
        }

        public void SetupTriggerHandler(LevelObject owner)
        {
            var triggerWithLevelObject = _trigger as ITriggerWithLevelObject;

            if (triggerWithLevelObject != null && triggerWithLevelObject.TargetType == TriggerWithLevelObjectType.TriggerOwner)
            {
                _triggerHandler = triggerWithLevelObject.GetHandler(owner);
            }
            else
            {
                _triggerHandler = _trigger.GetHandler();
            }
        }

        private void OnTriggerEvent(TriggerHandlerEvent triggerHandlerEvent)
        {
            if (_triggerHandler != triggerHandlerEvent.Target)
            {
                return;
            }

            if (_triggerHandler.IsComplete)
            {
                EventManager.Instance.DispatchEvent(new TriggeredStateTransitionEvent(TriggeredStateTransitionEventType.TriggersComplete, this));
            }
        }

        public ITriggerHandler TriggerHandler
        {
            get { return _triggerHandler; }
        }
    }
}
