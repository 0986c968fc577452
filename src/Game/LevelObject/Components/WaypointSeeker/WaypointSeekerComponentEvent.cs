/*
 * Event naming a waypoint seeker subtype, WaypointFound or WaypointNotFound, and its seeker.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.WaypointSeeker
{
    public class WaypointSeekerComponentEvent : BaseEvent<WaypointSeekerComponentEventType, WaypointSeekerComponent>
    {
        public WaypointSeekerComponentEvent(WaypointSeekerComponentEventType eventSubtype, WaypointSeekerComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
