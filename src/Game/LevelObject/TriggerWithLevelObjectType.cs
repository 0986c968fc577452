/*
 * Level object match kinds for triggers; the example uses TriggerOwner throughout.
 */
namespace Belmera.Game.LevelObject
{
    public enum TriggerWithLevelObjectType
    {
        Any,
        TriggerOwner,
        LevelObjectWithTags
    }
}
