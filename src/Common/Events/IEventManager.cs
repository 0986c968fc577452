using System;

namespace Belmera.Common.Events
{
    /// <summary>
    /// Adding and removing typed listeners and dispatching events to them.
    /// </summary>
    public interface IEventManager
    {
        void AddEventListener<T>(Action<T> eventDelegate)
            where T : BaseEvent;

        void RemoveEventListener<T>(Action<T> eventDelegate)
            where T : BaseEvent;

        void DispatchEvent(BaseEvent baseEvent);
    }
}
