/*
 * Event naming a tween subtype, TweenStart or TweenComplete, and its component.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.Tween
{
    public class TweenComponentEvent : BaseEvent<TweenComponentEventType,TweenComponent>
    {
        public TweenComponentEvent(TweenComponentEventType eventSubtype, TweenComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
