/*
 * Visibility component state kinds; Default is the only one.
 */
namespace Belmera.Game.LevelObject.Components.Visibility
{
    public enum VisibilityComponentStateType
    {
        Default
    }
}
