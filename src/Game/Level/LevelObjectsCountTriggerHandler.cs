/*
 * Trigger handler over LevelObjectEvents, built from a needed count, the event subtype to watch
 * and its trigger, which the constructor passes to the base and sets as properties.
 */
using Belmera.Common.Triggers;
using Belmera.Game.LevelObject;

namespace Belmera.Game.Level {
    public class LevelObjectsCountTriggerHandler : TriggerHandler<LevelObjectEvent, LevelObjectEventType, LevelObject.LevelObject> {
        public LevelObjectsCountTriggerHandler(int neededCount, LevelObjectEventType eventType, Trigger<LevelObjectEvent, LevelObjectEventType, LevelObject.LevelObject> trigger) : base(
            neededCount, eventType, trigger) {
                NeededCount = neededCount;
                EventType = eventType;
                Trigger = trigger;
        }
    }
}
