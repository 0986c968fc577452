/*
 * Event naming a bonus activator as its target, with a subtype telling whether the activator's
 * bonuses were switched on or off.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.BonusActivator {
	public class BonusActivatorComponentEvent
		: BaseEvent<BonusActivatorComponentEventType, BonusActivatorComponent> {
		public BonusActivatorComponentEvent(BonusActivatorComponentEventType eventSubtype, BonusActivatorComponent target) {
			EventSubtype = eventSubtype;
			Target = target;
		}
	}
}
