/*
 * Event carrying a NavGraphEventType subtype and the NavGraph it concerns; NavGraph dispatches
 * BlockersUpdated through EventManager whenever obstacles change.
 */
using Belmera.Common.Events;

namespace Belmera.Game.NavGraph
{
    public class NavGraphEvent : BaseEvent<NavGraphEventType, NavGraph>
    {
        public NavGraphEvent(NavGraphEventType eventSubtype, NavGraph target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
