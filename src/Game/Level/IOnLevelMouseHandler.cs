namespace Belmera.Game.Level {
    /// <summary>
    /// Receives the level's mouse events; of several handlers under the cursor, the one with the
    /// highest priority is chosen.
    /// </summary>
    public interface IOnLevelMouseHandler {
        int GetMouseHandlerPriority();
    }
}
