/*
 * Trigger asset that fires on health area events when the area's tick count passes a configured
 * comparison. That check comes before the base trigger's conditions, and the event is tied to the
 * area's level object.
 */
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Utils;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.HealthArea {
	[CreateAssetMenu(menuName = "Belmera/Trigger/Health Area trigger", fileName = "HealthAreaTrigger")]
	public class HealthAreaComponentTrigger : TriggerWithLevelObject<
		HealthAreaComponentEvent,
		HealthAreaComponentEventType,
		HealthAreaComponent> {
		[SerializeField] private ValueComparer _modifyTimesCounterValue;

		public override bool EventFitsConditions(
			HealthAreaComponentEvent triggerEvent,
			TriggerHandler<HealthAreaComponentEvent, HealthAreaComponentEventType, HealthAreaComponent>
				triggerHandler) {
			// Each Modified event follows one increment, so the count seen is the number of ticks
			// so far in this activation.
			return _modifyTimesCounterValue.IsValidValue(triggerEvent.Target.ModifyTimesCounter)
					&& base.EventFitsConditions(triggerEvent, triggerHandler);
		}

		protected override LevelObject GetEventLevelObject(HealthAreaComponentEvent triggerEvent) {
			return triggerEvent.Target.LevelObject;
		}
	}
}
