using Belmera.Common.Events;

namespace Belmera.Common.Triggers
{
    /// <summary>
    /// Event sent by a trigger handler when its count rises or completes.
    /// </summary>
    public class TriggerHandlerEvent : BaseEvent<TriggerHandlerEventType, ITriggerHandler>
    {
        public TriggerHandlerEvent(TriggerHandlerEventType eventSubtype, ITriggerHandler target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
