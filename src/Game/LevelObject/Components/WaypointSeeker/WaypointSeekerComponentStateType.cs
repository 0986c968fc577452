/*
 * Waypoint seeker state kinds; Default is the only one.
 */
namespace Belmera.Game.LevelObject.Components.WaypointSeeker
{
    public enum WaypointSeekerComponentStateType
    {
        Default
    }
}
