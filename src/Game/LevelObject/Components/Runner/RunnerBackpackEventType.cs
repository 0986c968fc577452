/*
 * Runner backpack event kinds; the example prints ResourcesMovedToTheLevel.
 */
namespace Belmera.Game.LevelObject.Components.Runner {
	public enum RunnerBackpackEventType {
		ResourcesMovedToTheLevel
	}
}
