/*
 * Mouse event that Level dispatches, targeting the IOnLevelMouseHandler under the cursor.
 */
using Belmera.Common.Events;

namespace Belmera.Game.Level {
    public class LevelMouseEvent : BaseEvent<LevelMouseEventType, IOnLevelMouseHandler> {
        public LevelMouseEvent(LevelMouseEventType eventSubtype, IOnLevelMouseHandler target) {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
