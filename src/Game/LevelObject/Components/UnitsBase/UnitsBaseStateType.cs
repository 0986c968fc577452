/*
 * Units base state kinds; Default is the only one.
 */
namespace Belmera.Game.LevelObject.Components.UnitsBase
{
    public enum UnitsBaseStateType
    {
        Default
    }
}
