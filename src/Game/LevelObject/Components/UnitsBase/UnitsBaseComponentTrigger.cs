/*
 * Trigger asset for units base events. It fires only when the number of runners on the base,
 * filtered by _unitsTags, satisfies the _unitsCount comparison.
 */
using Belmera.Common.Triggers;
using Belmera.Utils;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.UnitsBase
{
    [CreateAssetMenu(menuName = "Belmera/Trigger/Units base trigger", fileName = "UnitsBaseTrigger")]
    public class UnitsBaseComponentTrigger : TriggerWithLevelObject<UnitsBaseComponentEvent, UnitsBaseComponentEventType, UnitsBaseComponent>
    {
        [SerializeField] private ValueComparer _unitsCount;
        [SerializeField] private Utils.Tags.TagCollection _unitsTags;
        
        public override bool EventFitsConditions(UnitsBaseComponentEvent triggerEvent, TriggerHandler<UnitsBaseComponentEvent, UnitsBaseComponentEventType, UnitsBaseComponent> triggerHandler)
        {
            // The count is checked first, and && skips the base conditions when it fails. Null or
            // empty _unitsTags counts every runner.
            return _unitsCount.IsValidValue(triggerEvent.Target.GetUnitsOnBaseCount(_unitsTags)) && base.EventFitsConditions(triggerEvent, triggerHandler);
        }

        protected override LevelObject GetEventLevelObject(UnitsBaseComponentEvent triggerEvent)
        {
            return triggerEvent.Target.LevelObject;
        }
    }
}
