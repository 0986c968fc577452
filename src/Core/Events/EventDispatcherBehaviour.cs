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
        /// The empty default delegate means Dispatch never meets a null event, even with no
        /// listeners.
        /// </summary>
        private static event Action<TType, TDispatcher> Action =
            (TType type, TDispatcher dispatcher) => { };

        public static void AddListener(
            EventHandlerBehaviour handler,
            Action<TType, TDispatcher> listener)
        {
            Action += listener;
            // When the handler is destroyed the listener is unsubscribed, so the static event
            // keeps no references to dead objects.
            handler.ClearListeners += () => RemoveListener(listener);
        }

        public static void RemoveListener(
            Action<TType, TDispatcher> listener)
        {
            Debug.Log("Remove listener");
            Action -= listener;
        }

        protected void Dispatch(TType type)
        {
            // The cast holds because TDispatcher is constrained to the deriving type itself.
            Action(type, (TDispatcher) this);
        }
    }
}
