/*
 * Event a LevelCondition dispatches about itself with an Update, Complete or CancelComplete
 * subtype.
 */
using Belmera.Common.Events;

namespace Belmera.Game.Level {
    public class LevelConditionEvent : BaseEvent<LevelConditionEventType, LevelCondition> {
        public LevelConditionEvent(LevelConditionEventType eventSubtype, LevelCondition target) {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
    
    
}
