/*
 * Trigger asset, created from the editor asset menu, that resolves each resource producer event to
 * the level object owning the producing component, for the shared level-object trigger base.
 */
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer
{
    [CreateAssetMenu(menuName = "Belmera/Trigger/Resource value producer trigger",
        fileName = "ResourceValueProducerTrigger")]
    public class ResourceValueProducerComponentTrigger : TriggerWithLevelObject<ResourceValueProducerComponentEvent,
        ResourceValueProducerComponentEventType, ResourceValueProducerComponent>
    {
        protected override Game.LevelObject.LevelObject GetEventLevelObject(ResourceValueProducerComponentEvent triggerEvent)
        {
            return triggerEvent.Target.LevelObject;
        }
    }
}
