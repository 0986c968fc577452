/*
 * Base types for events: EventManager passes events as the plain base, and the generic type adds a
 * subtype and a target that only subclasses can set.
 */
using System;

namespace Belmera.Common.Events
{
    public abstract class BaseEvent
    {
        protected BaseEvent() { }
    }

    public abstract class BaseEvent<TEventType, TEventTarget> : BaseEvent
    where TEventType : struct, IConvertible
    {
        public TEventType EventSubtype { get; protected set; }

        public TEventTarget Target { get; protected set; }
        
        protected BaseEvent() { }
    }
}
