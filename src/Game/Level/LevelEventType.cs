/*
 * Level life events; the example treats LevelComplete as a win.
 */
namespace Belmera.Game.Level {
    public enum LevelEventType {
        LevelStarted,
        LevelPaused,
        LevelUnPaused,
        LevelComplete,
        LevelFailed
    }
}
