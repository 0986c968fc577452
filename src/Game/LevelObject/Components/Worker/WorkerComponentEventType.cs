/*
 * Worker event kinds; example workers change state on TaskRecieved and TaskComplete.
 */
namespace Belmera.Game.LevelObject.Components.Worker
{
    public enum WorkerComponentEventType
    {
        TaskRecieved,
        TaskStarted,
        TaskComplete,
        TaskCancelled
    }
}
