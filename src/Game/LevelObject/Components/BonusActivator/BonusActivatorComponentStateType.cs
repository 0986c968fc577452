/*
 * Bonus activator state kinds: KeepActive and DeactivateWithComponent.
 */
namespace Belmera.Game.LevelObject.Components.BonusActivator {
	public enum BonusActivatorComponentStateType {
		KeepActive,
		DeactivateWithComponent
	}
}
