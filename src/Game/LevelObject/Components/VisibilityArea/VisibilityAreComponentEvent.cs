/*
 * Event naming an area subtype, Activate or Diactivate, and the visibility area it concerns.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.VisibilityArea
{
    public class VisibilityAreComponentEvent : BaseEvent<VisibilityAreComponentEventType,VisibilityAreaComponent>
    {
        public VisibilityAreComponentEvent(VisibilityAreComponentEventType eventSubtype, VisibilityAreaComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
