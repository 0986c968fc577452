/*
 * Health area event kinds; Modified is the only one.
 */
namespace Belmera.Game.LevelObject.Components.HealthArea {
	public enum HealthAreaComponentEventType {
		Modified
	}
}
