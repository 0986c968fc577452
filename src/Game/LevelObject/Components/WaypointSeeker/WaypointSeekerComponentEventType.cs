/*
 * Waypoint seeker event kinds: WaypointFound and WaypointNotFound.
 */
namespace Belmera.Game.LevelObject.Components.WaypointSeeker
{
    public enum WaypointSeekerComponentEventType
    {
        WaypointFound,
        WaypointNotFound
    }
}
