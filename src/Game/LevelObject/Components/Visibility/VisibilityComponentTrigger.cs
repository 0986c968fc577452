/*
 * Trigger asset that reacts to visibility events. It checks each event against the level object
 * owning the visibility component.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Visibility
{
    [CreateAssetMenu(menuName = "Belmera/Trigger/Visibility trigger", fileName = "VisibilityTrigger")]
    public class VisibilityComponentTrigger : TriggerWithLevelObject<VisibilityComponentEvent, VisibilityComponentEventType, VisibilityComponent>
    {
        protected override LevelObject GetEventLevelObject(VisibilityComponentEvent triggerEvent)
        {
            return triggerEvent.Target.LevelObject;
        }
    }
}
