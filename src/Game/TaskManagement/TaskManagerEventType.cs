/*
 * Task manager event kinds; the example's bush leaves ripe on TaskComplete.
 */
namespace Belmera.Game.TaskManagement
{
    public enum TaskManagerEventType
    {
        TaskQueued,
        TaskStarted,
        TaskComplete,
        TaskCancelled
    }
}
