/*
 * Producer state kinds: one-time, continuous, or continuous without waiting for gathering.
 */
namespace Belmera.Game.LevelObject.Components.Producer
{
    public enum BaseProducerComponentStateType
    {
        OneTimeProducing,
        ContinuousProducing,
        ContinuousProducingWithoutWaitGathering
    }
}
