/*
 * Event whose target is a health area component; it is sent with Modified after each tick, once
 * the health changes are applied.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Health;

namespace Belmera.Game.LevelObject.Components.HealthArea {
	public class HealthAreaComponentEvent
		: BaseEvent<HealthAreaComponentEventType, HealthAreaComponent> {
		public HealthAreaComponentEvent(HealthAreaComponentEventType eventSubtype, HealthAreaComponent target) {
			EventSubtype = eventSubtype;
			Target = target;
		}
	}
}
