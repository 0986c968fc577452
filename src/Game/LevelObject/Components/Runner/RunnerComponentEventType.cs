/*
 * Runner event kinds; CompleteRunning ends the example workers' return trip.
 */
namespace Belmera.Game.LevelObject.Components.Runner
{
    public enum RunnerComponentEventType
    {
        StartRunning,
        CompleteRunning,
        TargetWaypointNotFound,
        Idle,
        Moved
    }
}
