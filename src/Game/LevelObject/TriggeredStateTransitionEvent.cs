/*
 * Event raised by a triggered state transition when its trigger handler completes, carrying the
 * transition as its target.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject
{
    public class TriggeredStateTransitionEvent : BaseEvent<TriggeredStateTransitionEventType, TriggeredStateTransition>
    {
        public TriggeredStateTransitionEvent(TriggeredStateTransitionEventType eventSubtype, TriggeredStateTransition target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
