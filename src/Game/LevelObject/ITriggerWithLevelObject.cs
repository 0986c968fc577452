using Belmera.Common.Triggers;

namespace Belmera.Game.LevelObject
{
    /// <summary>
    /// Trigger that filters events by the level object they concern.
    /// </summary>
    public interface ITriggerWithLevelObject
    {
        TriggerWithLevelObjectType TargetType { get; }

        /// <summary>
        /// Handler for a trigger whose target is its owner.
        /// </summary>
        ITriggerHandler GetHandler(LevelObject levelObject);
    }
}
