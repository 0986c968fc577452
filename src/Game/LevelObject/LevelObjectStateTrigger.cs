/*
 * Trigger asset that accepts level object events when the object passes the base level-object
 * rules and its current state name is in the configured list. Both GetHandler overloads build a
 * LevelObjectStateTriggerHandler. That handler counts entries into those states, or exits from
 * them when OnExitFromThatStates is set.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Belmera.Game.LevelObject
{
    [CreateAssetMenu(menuName = "Belmera/Trigger/Level object state trigger", fileName = "LevelObjectStateTrigger")]
    public class LevelObjectStateTrigger : TriggerWithLevelObject<LevelObjectEvent, LevelObjectEventType, LevelObject>
    {
        [SerializeField, StatesListSelector(tagsPropertyName: "_targetTags")]
        private LevelObjectStatesList _targetLevelObjectState;

        [SerializeField]
        private bool _onExitFromThatStates;

        public bool OnExitFromThatStates
        {
            get { return _onExitFromThatStates; }
        }

        public override ITriggerHandler GetHandler()
        {
            return new LevelObjectStateTriggerHandler(NeededCount, EventType, this);
        }

        public override ITriggerHandler GetHandler(LevelObject levelObject)
        {
            return new LevelObjectStateTriggerHandler(NeededCount, EventType, this, levelObject);
        }

        public override bool EventFitsConditions(LevelObjectEvent triggerEvent, TriggerHandler<LevelObjectEvent, LevelObjectEventType, LevelObject> triggerHandler)
        {
            // The base rules run first, so the state lookup is skipped for rejected objects. The
            // state name is read when the check runs, not when the event was sent.
            return base.EventFitsConditions(triggerEvent, triggerHandler) && _targetLevelObjectState.Contains(GetEventLevelObject(triggerEvent).CurrentStateName);
        }

        protected override LevelObject GetEventLevelObject(LevelObjectEvent triggerEvent)
        {
            return triggerEvent.Target;
        }
    }
}
