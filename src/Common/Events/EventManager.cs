/*
 * Delivers events to listeners registered by event type, in order, through a queue. Each typed
 * handler is wrapped once into an Action<BaseEvent>, and the wrappers for each type are combined
 * into one multicast delegate. An event dispatched during another's delivery waits and is
 * delivered afterwards by the outermost DispatchEvent call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Common.Events
{
    public class EventManager : ApplicationSingleton<EventManager>, IEventManager
    {
        public void AddEventListener<T>(Action<T> eventDelegate)
            where T : BaseEvent
        {
            // Keyed by the exact type T; dispatch matches the event's runtime type, so a handler
            // for a base type does not hear subclass events.
            Type eventType = typeof(T);

            if (!_delegates.ContainsKey(eventType)) 
                _delegates.Add(eventType, null);

            // Wraps the typed handler so it can be stored by event type; the wrapper is kept, and
            // used again when the handler is added twice, so the same one can later be removed.
            if (!_actions.ContainsKey(eventDelegate))
                _actions[eventDelegate] = y => eventDelegate(y as T);
            _delegates[eventType] += _actions[eventDelegate];
        }

        public void RemoveEventListener<T>(Action<T> eventDelegate)
            where T : BaseEvent
        {
            Type eventType = typeof(T);

            if (!_delegates.ContainsKey(eventType)) return;
            if (!_actions.ContainsKey(eventDelegate)) return;

            _delegates[eventType] -= _actions[eventDelegate];
            // The wrapper is forgotten once the handler is no longer added at all.
            if (_delegates[eventType]?.GetInvocationList().Contains(_actions[eventDelegate]) != true)
                _actions.Remove(eventDelegate);
        }

        public void DispatchEvent(BaseEvent baseEvent)
        {
            Type eventType = baseEvent.GetType();

            // Events of types with no current listeners are dropped, not queued.
            if (_delegates.ContainsKey(eventType) && _delegates[eventType] != null)
            {
                _eventQueue.Enqueue(baseEvent);
            }

            // Only the call that put the first event into an empty queue drains it; a dispatch
            // from inside a handler just queues and returns.
            if (_eventQueue.Count != 1 || _eventQueue.Peek() != baseEvent) return;

            while (_eventQueue.Count > 0)
            {
                // Peeks first and dequeues after the handlers run, so the queue is not empty
                // during delivery and nested dispatches do not start a second loop.
                BaseEvent queuedEvent = _eventQueue.Peek();
                _delegates[queuedEvent.GetType()]?.Invoke(queuedEvent);
                _eventQueue.Dequeue();
            }
        }

        #region Init

        /// <summary>
        /// Delegate keys match by target and method, so the same handler maps to one wrapper.
        /// </summary>
        private Dictionary<Delegate, Action<BaseEvent>> _actions;
        private Dictionary<Type, Action<BaseEvent>> _delegates;

        private Coroutine _eventsCoroutine;
        private Queue<BaseEvent> _eventQueue;

        protected override void Init()
        {
            _actions = new Dictionary<Delegate, Action<BaseEvent>>();
            _delegates = new Dictionary<Type, Action<BaseEvent>>();
            _eventQueue = new Queue<BaseEvent>();
        }

        #endregion
    }
}
