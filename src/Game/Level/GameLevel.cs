using Belmera.Game.TaskManagement;

namespace Belmera.Game.Level {
    /// <summary>
    /// The level behaviour a scene holds; the level starts on its first frame, with a task manager
    /// to queue the tasks the player clicks.
    /// </summary>
    public class GameLevel : Level {
        private void Start() {
            var taskManager = TaskManager.Instance;
            Started = true;
        }
    }
}
