/*
 * Bonus activator event kinds: BonusActivated and BonusDeactivated.
 */
namespace Belmera.Game.LevelObject.Components.BonusActivator {
	public enum BonusActivatorComponentEventType {
		BonusActivated,
		BonusDeactivated
	}
}
