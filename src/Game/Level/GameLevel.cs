namespace Belmera.Game.Level {
    /// <summary>
    /// The level behaviour a scene holds; the level starts on its first frame.
    /// </summary>
    public class GameLevel : Level {
        private void Start() {
            Started = true;
        }
    }
}
