/*
 * Runner state kinds; the example uses Idle, Task and TaggedWaypoint.
 */
namespace Belmera.Game.LevelObject.Components.Runner
{
    public enum RunnerStateType
    {
        TaggedWaypoint,
        Task,
        Random,
        Idle
    }
}
