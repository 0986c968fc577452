/*
 * Level-wide event that carries only a subtype such as started, paused, complete or failed.
 */
using Belmera.Common.Events;
using Belmera.Utils.Singleton;

namespace Belmera.Game.Level {
    public class LevelEvent : BaseEvent<LevelEventType, Level> {
        public LevelEvent(LevelEventType eventSubtype) {
            EventSubtype = eventSubtype;
        }
    }
}
