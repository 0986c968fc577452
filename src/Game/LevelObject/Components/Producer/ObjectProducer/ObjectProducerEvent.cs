/*
 * Carries an object producer event subtype and the ObjectProducerComponent that raised it.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer
{
    public class ObjectProducerEvent : BaseEvent<ObjectProducerEventType, ObjectProducerComponent>
    {
        public ObjectProducerEvent(ObjectProducerEventType eventSubtype, ObjectProducerComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
