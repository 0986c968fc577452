/*
 * Area state kinds: ObjectsInArea, AllObjectsOutsideArea and AllObjects.
 */
namespace Belmera.Game.LevelObject.Components.Common.Areas {
	public enum AbstractAreaComponentStateType {
		ObjectsInArea,
		AllObjectsOutsideArea,
		AllObjects
	}
}
