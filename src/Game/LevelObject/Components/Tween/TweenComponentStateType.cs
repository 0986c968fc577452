/*
 * Tween component state kinds; Default is the only one.
 */
namespace Belmera.Game.LevelObject.Components.Tween
{
    public enum TweenComponentStateType
    {
        Default
    }
}
