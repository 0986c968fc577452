/*
 * Handler for resource triggers that counts once at Start if the condition already holds, so a
 * target reached before the trigger began is not missed.
 */
using Belmera.Common.Triggers;

namespace Belmera.Game.Resources
{
    public class ResourceValueTriggerHandler : TriggerHandler<ResourceValueEvent, ResourceValueEventType,
        ResourceValue>
    {
        public ResourceValueTriggerHandler(int neededCount, ResourceValueEventType eventType,
            Trigger<ResourceValueEvent, ResourceValueEventType, ResourceValue> trigger) : base(neededCount, eventType,
            trigger)
        {
            NeededCount = neededCount;
            EventType = eventType;
            Trigger = trigger;
        }

        public override void Start()
        {
            // The base start-up runs first, and then the trigger is checked with no event.
            base.Start();

            if (Trigger.EventFitsConditions(null, this))
            {
                IncreaseCount();
            }
        }
    }
}
