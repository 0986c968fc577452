/*
 * Trigger asset that reacts to waypoint seeker events. It checks each event against the level
 * object owning the seeker.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.WaypointSeeker
{
    [CreateAssetMenu(menuName = "Belmera/Trigger/Waypoint seeker trigger")]
    public class WaypointSeekerComponentTrigger : TriggerWithLevelObject<WaypointSeekerComponentEvent, WaypointSeekerComponentEventType, WaypointSeekerComponent>
    {
        protected override LevelObject GetEventLevelObject(WaypointSeekerComponentEvent triggerEvent)
        {
            return triggerEvent.Target.LevelObject;
        }
    }
}
