/*
 * Counts level objects entering a set of states, or leaving them. Only StateChanged and Disabled
 * events are considered. In entry mode, each fitting event raises the count. In exit mode, a
 * fitting event records the object, and a later non-fitting event for that object raises the count
 * once and forgets it.
 */
using System.Collections.Generic;
using Belmera.Common.Triggers;

namespace Belmera.Game.LevelObject
{
    public class LevelObjectStateTriggerHandler : TriggerWithLevelObjectHandler<LevelObjectEvent, LevelObjectEventType, LevelObject>
    {
        /// <summary>
        /// Objects seen in a target state while exit mode is on; each object leaves the set when
        /// its exit is counted.
        /// </summary>
        private HashSet<LevelObject> _levelObjectsWaitingForExit;

        public LevelObjectStateTriggerHandler(int neededCount, LevelObjectEventType eventType, Trigger<LevelObjectEvent, LevelObjectEventType, LevelObject> trigger)
            : base(neededCount, eventType, trigger)
        {
            _levelObjectsWaitingForExit = new HashSet<LevelObject>();
        }

        public LevelObjectStateTriggerHandler(int neededCount, LevelObjectEventType eventType, Trigger<LevelObjectEvent, LevelObjectEventType, LevelObject> trigger, LevelObject targetLevelObject)
            : base(neededCount, eventType, trigger, targetLevelObject)
        {
            _levelObjectsWaitingForExit = new HashSet<LevelObject>();
        }

        protected override void OnEvent(LevelObjectEvent triggerEvent)
        {
            if(triggerEvent.EventSubtype != LevelObjectEventType.Disabled
                && triggerEvent.EventSubtype != LevelObjectEventType.StateChanged)
            {
                return;
            }

            // A disabled object is in none of the states, whatever state name it still holds.
            var fits = triggerEvent.EventSubtype != LevelObjectEventType.Disabled
                && Trigger.EventFitsConditions(triggerEvent, this);

            // Checked before the fit test below, so an object moving from one listed state to
            // another stays waiting and is not counted as an exit.
            if(_levelObjectsWaitingForExit.Contains(triggerEvent.Target)
                && !fits)
            {
                _levelObjectsWaitingForExit.Remove(triggerEvent.Target);
                IncreaseCount();

                return;
            }

            if (!fits)
            {
                return;
            }

            var levelObjectStateTrigger = (LevelObjectStateTrigger)Trigger;

            if (levelObjectStateTrigger.OnExitFromThatStates)
            {
                _levelObjectsWaitingForExit.Add(triggerEvent.Target);
            }
            else
            {
                IncreaseCount();
            }
        }
    }
}
