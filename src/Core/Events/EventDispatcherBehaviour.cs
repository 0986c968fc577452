/*
 * Gives each concrete dispatcher type its own static event, so listeners hear from every instance
 * of that type and receive the sender. AddListener also removes the subscription when the given
 * handler is destroyed.
 */
using System;
using UnityEngine;

namespace Belmera.Core.Events
{
    public abstract class EventDispatcherBehaviour<TType, TDispatcher>
        : EventHandlerBehaviour
        where TType : struct, IConvertible
        where TDispatcher : EventDispatcherBehaviour<TType, TDispatcher>
    {
        /// <summary>
        /// The empty initial handler lets Dispatch invoke the event without a null check, even when
        /// nobody is listening.
        /// </summary>
        private static event Action<TType, TDispatcher> Dispatched =
            (TType type, TDispatcher dispatcher) => { };

        public static void AddListener(
            EventHandlerBehaviour handler,
            Action<TType, TDispatcher> listener)
        {
            Dispatched += listener;
            handler.ClearListeners += () => RemoveListener(listener);
        }

        public static void RemoveListener(
            Action<TType, TDispatcher> listener)
        {
            Debug.Log("Remove listener");
            Dispatched -= listener;
        }

        protected void Dispatch(TType type)
        {
            Dispatched(type, (TDispatcher) this);
        }
    }
}
