/*
 * Stated game objects event kinds; Changed is the only one.
 */
namespace Belmera.Game.LevelObject.Components.StatedGameObjects
{
    public enum StatedGameObjectsComponentEventType
    {
        Changed
    }
}
