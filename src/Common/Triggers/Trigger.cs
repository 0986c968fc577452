using System;
using Belmera.Common.Events;
using UnityEngine;

namespace Belmera.Common.Triggers
{
    /// <summary>
    /// Trigger that fires after a number of events of one subtype.
    /// </summary>
    /// <typeparam name="TEvent">
    /// Event type that will be used to fire trigger.
    /// </typeparam>
    /// <typeparam name="TEventType">
    /// Event subtype that will be used to fire trigger.
    /// </typeparam>
    /// <typeparam name="TEventTarget">
    /// Event target class that will be used to handle an event.
    /// </typeparam>
    public abstract class Trigger<TEvent, TEventType, TEventTarget> : BaseTrigger
        where TEvent : BaseEvent<TEventType, TEventTarget>
        where TEventType : struct, IConvertible
    {
        /// <summary>
        /// Number of times that event should be performed.
        /// </summary>
        [SerializeField]
        private int _neededCount = 1;

        /// <summary>
        /// Event subtype that is counted.
        /// </summary>
        [SerializeField]
        private TEventType _eventType;

        /// <summary>
        /// Number of times that event should be performed.
        /// </summary>
        public int NeededCount
        {
            get { return _neededCount; }
        }

        /// <summary>
        /// Event subtype that is counted.
        /// </summary>
        public TEventType EventType
        {
            get { return _eventType; }
        }

        /// <summary>
        /// Creates a new handler that starts with a count of zero.
        /// </summary>
        /// <returns>New trigger handler.</returns>
        public override ITriggerHandler GetHandler()
        {
            return new TriggerHandler<TEvent, TEventType, TEventTarget>(NeededCount, EventType, this);
        }

        /// <summary>
        /// Checks if trigger event fits for handler conditions; every event does unless
        /// overridden.
        /// </summary>
        /// <param name="triggerEvent">Event data.</param>
        /// <param name="triggerHandler">Handler that is checking the event.</param>
        /// <returns>Is the event passed the conditions.</returns>
        public virtual bool EventFitsConditions(
            TEvent triggerEvent,
            TriggerHandler<TEvent, TEventType, TEventTarget> triggerHandler)
        {
            return true;
        }
    }
}
