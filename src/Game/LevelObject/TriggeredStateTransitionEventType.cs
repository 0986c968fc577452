/*
 * Triggered state transition event kinds; TriggersComplete is the only one.
 */
namespace Belmera.Game.LevelObject
{
    public enum TriggeredStateTransitionEventType
    {
        TriggersComplete
    }
}
