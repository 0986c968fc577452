/*
 * Event carrying a level object and what happened to it, dispatched on enable, disable, state
 * change and animation end.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject
{
    public class LevelObjectEvent : BaseEvent<LevelObjectEventType, LevelObject>
    {
        public LevelObjectEvent(LevelObjectEventType eventSubtype, LevelObject target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
