/*
 * Trigger asset that fires on work component events. It finds the level object through the
 * component's owner, and accepts an event only when the component's work progress passes the
 * configured comparer and the base level-object rules also pass.
 */
using Belmera.Common.Triggers;
using Belmera.Utils;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Work
{
    [CreateAssetMenu(menuName = "Belmera/Trigger/Work trigger", fileName = "WorkTrigger")]
    public class WorkComponentTrigger : TriggerWithLevelObject<WorkComponentEvent, WorkComponentEventType, WorkComponent>
    {
        [SerializeField]
        private ValueComparer _workProgress;

        protected override LevelObject GetEventLevelObject(WorkComponentEvent triggerEvent)
        {
            return triggerEvent.Target.LevelObject;
        }

        public override bool EventFitsConditions(WorkComponentEvent triggerEvent, TriggerHandler<WorkComponentEvent, WorkComponentEventType, WorkComponent> triggerHandler)
        {
            // The progress check runs first, so the base rules are skipped when it fails.
            return _workProgress.IsValidValue(triggerEvent.Target.WorkProgress) && base.EventFitsConditions(triggerEvent, triggerHandler);
        }
    }
}
