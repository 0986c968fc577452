/*
 * Trigger asset, made from the Belmera/Trigger menu, that reacts to tween events. It checks each
 * event against the level object owning the tween component.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Tween
{
    [CreateAssetMenu(menuName = "Belmera/Trigger/Tween trigger", fileName = "TweenTrigger")]
    public class TweenComponentTrigger : TriggerWithLevelObject<TweenComponentEvent, TweenComponentEventType,
        TweenComponent>
    {
        protected override LevelObject GetEventLevelObject(TweenComponentEvent triggerEvent)
        {
            return triggerEvent.Target.LevelObject;
        }
    }
}
