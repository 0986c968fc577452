using System;
using System.Collections.Generic;
using Belmera.Common.Events;
using UnityEngine;

namespace Belmera.Common.Triggers
{
    /// <summary>
    /// Class responsible for trigger handling.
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
    public class TriggerHandler<TEvent, TEventType, TEventTarget> :
        ITriggerHandler
        where TEvent : BaseEvent<TEventType, TEventTarget>
        where TEventType : struct, IConvertible
    {
        /// <summary>
        /// Current events count.
        /// </summary>
        private int _currentCount;

        /// <summary>
        /// Event type that should be handled.
        /// </summary>
        private TEventType _eventType;

        /// <summary>
        /// Trigger that is handled.
        /// </summary>
        private Trigger<TEvent, TEventType, TEventTarget> _trigger;

        /// <summary>
        /// Can conditions be checked by this trigger handler or not.
        /// </summary>
        private bool _started;

        /// <summary>
        /// TriggerHandler constructor.
        /// </summary>
        /// <param name="neededCount">Number of times that
        /// event should be preformed.</param>
        /// <param name="eventType">Event type that should be handled.</param>
        /// <param name="trigger">Trigger that is handled.</param>
        public TriggerHandler(
            int neededCount,
            TEventType eventType,
            Trigger<TEvent, TEventType, TEventTarget> trigger)
        {
            NeededCount = neededCount;
            _eventType = eventType;
            _trigger = trigger;
        }

        /// <summary>
        /// Event type that will be used to handle event.
        /// </summary>
        protected TEventType EventType
        {
            get { return _eventType; }
            set { _eventType = value; }
        }

        /// <summary>
        /// Trigger that this handler is handling for.
        /// </summary>
        protected Trigger<TEvent, TEventType, TEventTarget> Trigger
        {
            get { return _trigger; }
            set { _trigger = value; }
        }

        /// <summary>
        /// Needed events count.
        /// </summary>
        public int NeededCount { get; protected set; }

        /// <summary>
        /// Is conditions for fiering trigger are complete or not.
        /// </summary>
        public bool IsComplete { get; private set; }

        /// <summary>
        /// Current fired event count.
        /// </summary>
        public int CurrentCount
        {
            get { return _currentCount; }
        }

        /// <summary>
        /// Starts to check conditions for final trigger firing.
        /// </summary>
        public virtual void Start()
        {
            // Restarting clears progress, so a handler that was stopped and started again counts
            // from zero and can fire its complete event a second time.
            IsComplete = false;
            _currentCount = 0;
            _started = true;
            // Removing before adding keeps a repeated Start from subscribing OnEvent twice, which
            // would count each event twice.
            EventManager.Instance?.RemoveEventListener<TEvent>(OnEvent);
            EventManager.Instance.AddEventListener<TEvent>(OnEvent);
        }

        /// <summary>
        /// Stops to check conditions for final trigger firing.
        /// </summary>
        public virtual void Stop()
        {
            _started = false;
            EventManager.Instance?.RemoveEventListener<TEvent>(OnEvent);
        }

        /// <summary>
        /// Occured when needed events is dispatched.
        /// </summary>
        /// <param name="triggerEvent">Dispatched event.</param>
        protected virtual void OnEvent(TEvent triggerEvent)
        {
            // Events of the same class but another subtype are ignored, so one handler counts only
            // one subtype.
            if (!EqualityComparer<TEventType>
                .Default.Equals(triggerEvent.EventSubtype, _eventType))
            {
                return;
            }

            // The trigger decides whether this particular event counts, for example whether the
            // bonus in it is one it watches.
            if (!_trigger.EventFitsConditions(triggerEvent, this))
            {
                return;
            }

            IncreaseCount();
        }

        /// <summary>
        /// Increase current event count.
        /// </summary>
        protected void IncreaseCount()
        {
            // Once complete, further events neither raise the count nor dispatch again, so the
            // complete event goes out at most once per Start.
            if (IsComplete)
            {
                return;
            }

            _currentCount++;

            // With a needed count of 3, the first two events dispatch an update and the third
            // dispatches complete. A needed count of zero or less completes on the first matching
            // event.
            if (_currentCount >= NeededCount)
            {
                IsComplete = true;
                EventManager.Instance
                    .DispatchEvent(
                        new TriggerHandlerEvent(
                            TriggerHandlerEventType.TriggerHandlerComplete,
                            this));
            }
            else
            {
                EventManager.Instance
                    .DispatchEvent(
                        new TriggerHandlerEvent(
                            TriggerHandlerEventType.TriggerHandlerUpdate,
                            this));
            }
        }
    }
}
