/*
 * Health component state kinds: Default and DamagedByClick.
 */
namespace Belmera.Game.LevelObject.Components.Health {
	public enum HealthComponentStateType {
		Default,
		DamagedByClick
	}
}
