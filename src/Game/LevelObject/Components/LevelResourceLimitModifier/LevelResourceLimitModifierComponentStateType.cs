/*
 * Resource limit modifier state kinds: Permanent and OnlyWhenActive.
 */
namespace Belmera.Game.LevelObject.Components.LevelResourceLimitModifier {
	public enum LevelResourceLimitModifierComponentStateType {
		Permanent,
		OnlyWhenActive
	}
}
