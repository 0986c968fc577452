/*
 * Event whose target is a health component; it is sent with HealthChanged after every refill or
 * modification.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.Health {
	public class HealthComponentEvent : BaseEvent<HealthComponentEventType, HealthComponent> {
		public HealthComponentEvent(HealthComponentEventType eventSubtype, HealthComponent target) {
			EventSubtype = eventSubtype;
			Target = target;
		}
	}
}
