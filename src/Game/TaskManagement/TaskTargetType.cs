/*
 * Task target kinds: Initiator, LevelObjectWithTags, Prefab and Instance.
 */
namespace Belmera.Game.TaskManagement
{
    public enum TaskTargetType
    {
        Initiator,
        LevelObjectWithTags,
        Prefab,
        Instance
    }
}
