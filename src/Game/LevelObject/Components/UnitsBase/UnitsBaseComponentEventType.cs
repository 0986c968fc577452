/*
 * Units base event kinds: UnitArrived and UnitLeft.
 */
namespace Belmera.Game.LevelObject.Components.UnitsBase
{
    public enum UnitsBaseComponentEventType
    {
        UnitArrived,
        UnitLeft
    }
}
