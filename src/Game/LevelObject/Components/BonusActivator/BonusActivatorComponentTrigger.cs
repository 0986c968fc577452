/*
 * Trigger asset that fires on bonus activator events when the activator's number of currently
 * active bonuses passes a configured comparison. The count is checked first, so the base trigger's
 * own conditions run only when it passes. The event is tied to the activator's level object.
 */
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Utils;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.BonusActivator {
	[CreateAssetMenu(menuName = "Belmera/Trigger/Bonus activator trigger", fileName = "BonusActivatorTrigger")]
	public class BonusActivatorComponentTrigger : TriggerWithLevelObject<
		BonusActivatorComponentEvent,
		BonusActivatorComponentEventType,
		BonusActivatorComponent> {
		[SerializeField] private ValueComparer _activeBonusesCountValue;

		public override bool EventFitsConditions(
			BonusActivatorComponentEvent triggerEvent,
			TriggerHandler<BonusActivatorComponentEvent, BonusActivatorComponentEventType, BonusActivatorComponent>
				triggerHandler) {
			return _activeBonusesCountValue.IsValidValue(triggerEvent.Target.ActiveBonuses.Count)
					&& base.EventFitsConditions(triggerEvent, triggerHandler);
		}

		protected override LevelObject GetEventLevelObject(BonusActivatorComponentEvent triggerEvent) {
			return triggerEvent.Target.LevelObject;
		}
	}
}
