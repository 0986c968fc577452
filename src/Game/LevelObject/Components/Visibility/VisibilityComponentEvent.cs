/*
 * Event naming a visibility subtype, Show or Hide, and the component that changed.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.Visibility
{
    public class VisibilityComponentEvent : BaseEvent<VisibilityComponentEventType,VisibilityComponent>
    {
        public VisibilityComponentEvent(VisibilityComponentEventType eventSubtype, VisibilityComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
