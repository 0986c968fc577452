/*
 * Carries a resource producer event subtype with the component that raised it; it is dispatched as
 * Produced after each cycle's resources are applied.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer
{
    public class ResourceValueProducerComponentEvent :
        BaseEvent<ResourceValueProducerComponentEventType, ResourceValueProducerComponent>
    {
        public ResourceValueProducerComponentEvent(ResourceValueProducerComponentEventType componentEventSubtype,
            ResourceValueProducerComponent target)
        {
            EventSubtype = componentEventSubtype;
            Target = target;
        }
    }
}
