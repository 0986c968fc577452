/*
 * Level condition event kinds: Update, Complete and CancelComplete.
 */
namespace Belmera.Game.Level {
    public enum LevelConditionEventType {
        Update,
        Complete,
        CancelComplete
    }
}
