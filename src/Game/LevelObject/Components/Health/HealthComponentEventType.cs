/*
 * Health component event kinds; HealthChanged is the only one.
 */
namespace Belmera.Game.LevelObject.Components.Health {
	public enum HealthComponentEventType {
		HealthChanged
	}
}
