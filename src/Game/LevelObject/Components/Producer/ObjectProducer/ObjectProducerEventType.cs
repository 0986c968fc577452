/*
 * Object producer event kinds: StartProduce, UpdateProgress and Produced.
 */
namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer
{
    public enum ObjectProducerEventType
    {
        StartProduce,
        UpdateProgress,
        Produced
    }
}
