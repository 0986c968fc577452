/*
 * Trigger asset, created from the Belmera/Trigger menu, that reacts to runner component events. It
 * checks each event against the level object that owns the runner component the event targets.
 */
using Belmera.Common.Triggers;
using Belmera.Utils;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Runner
{
    [CreateAssetMenu(menuName = "Belmera/Trigger/Runner trigger", fileName = "RunnerTrigger")]
    public class RunnerComponentTrigger : TriggerWithLevelObject<RunnerComponentEvent, RunnerComponentEventType, RunnerComponent>
    {
        [SerializeField] private Utils.Tags.TagCollection _targetTagWaypoint;
        [SerializeField] private Utils.Tags.TagCollection _reachedWaypointTags;
        
        protected override LevelObject GetEventLevelObject(RunnerComponentEvent triggerEvent)
        {
            return triggerEvent.Target.LevelObject;
        }
    }
}
