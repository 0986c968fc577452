/*
 * Trigger asset whose condition holds when the level's current count of a given resource passes a
 * ValueComparer check.
 */
using Belmera.Common.Triggers;
using Belmera.Game.Level;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.Resources
{
    [CreateAssetMenu(menuName = "Belmera/Trigger/Resource value trigger", fileName = "ResourceValueTrigger")]
    public class ResourceValueTrigger : Trigger<ResourceValueEvent, ResourceValueEventType, ResourceValue>
    {
        [SerializeField] private Resource _resource;
        [SerializeField] private ValueComparer _resourceCount;
        
        public Resource Resource => _resource;
        public float ResourceCount => _resourceCount.Value;
        
        public override ITriggerHandler GetHandler()
        {
            return new ResourceValueTriggerHandler(NeededCount, EventType, this);
        }

        public override bool EventFitsConditions(ResourceValueEvent triggerEvent,
            TriggerHandler<ResourceValueEvent, ResourceValueEventType, ResourceValue> triggerHandler)
        {
            // A null event is the initial check, so only the count is tested. A real event must
            // also concern the same resource asset. The count is always read from Level, not taken
            // from the event.
            return (triggerEvent == null || triggerEvent.Target.Resource == _resource) && _resourceCount.IsValidValue(SceneSingleton<Level.Level>.Instance.GetResourceCount(_resource));
        }
    }
}
