/*
 * Trigger asset, created from the editor asset menu, that resolves each object producer event to
 * the level object owning the producing component.
 */
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer
{
    [CreateAssetMenu(menuName = "Belmera/Trigger/Object producer trigger", fileName = "ObjectProducerTrigger")]
    public class ObjectProducerTrigger :
        TriggerWithLevelObject<ObjectProducerEvent, ObjectProducerEventType, ObjectProducerComponent>
    {
        protected override Game.LevelObject.LevelObject GetEventLevelObject(ObjectProducerEvent triggerEvent)
        {
            return triggerEvent.Target.LevelObject;
        }
    }
}
