/*
 * Resource value producer event kinds; Produced is the only one.
 */
namespace Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer
{
    public enum ResourceValueProducerComponentEventType
    {
        Produced
    }
}
