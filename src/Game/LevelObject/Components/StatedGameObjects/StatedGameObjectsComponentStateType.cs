/*
 * Stated game objects state kinds; Default is the only one.
 */
namespace Belmera.Game.LevelObject.Components.StatedGameObjects
{
    public enum StatedGameObjectsComponentStateType
    {
        Default
    }
}
