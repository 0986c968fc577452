// Plain stand-in for the Unity engine, so that the game's scripts can run here.
namespace UnityEngine.SceneManagement
{
    // The game only names this namespace in a using directive; nothing of it is used.
    internal static class SceneManagementNamespace
    {
    }
}
