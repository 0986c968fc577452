/*
 * Worker component state kinds: Active and Busy, both used by the example.
 */
namespace Belmera.Game.LevelObject.Components.Worker
{
    public enum WorkerComponentStateType
    {
        Active,
        Busy
    }
}
