/*
 * Trigger asset that fires on health events when the target's current health passes a configured
 * comparison. The comparison runs before the base trigger's conditions, and the event belongs to
 * the health component's level object.
 */
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Utils;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Health {
	[CreateAssetMenu(menuName = "Belmera/Trigger/Health trigger", fileName = "HealthTrigger")]
	public class HealthComponentTrigger : TriggerWithLevelObject<
		HealthComponentEvent,
		HealthComponentEventType,
		HealthComponent> {
		[SerializeField] private ValueComparer _healthValue;

		public override bool EventFitsConditions(
			HealthComponentEvent triggerEvent,
			TriggerHandler<HealthComponentEvent, HealthComponentEventType, HealthComponent> triggerHandler) {
			return _healthValue.IsValidValue(triggerEvent.Target.CurrentHealth)
					&& base.EventFitsConditions(triggerEvent, triggerHandler);
		}

		protected override LevelObject GetEventLevelObject(HealthComponentEvent triggerEvent) {
			return triggerEvent.Target.LevelObject;
		}
	}
}
