/*
 * Rules for when work starts by worker count; the example's bush uses WorkStartsWithOneWorker.
 */
namespace Belmera.Game.LevelObject.Components.Work
{
    public enum WorkStateType
    {
        WorkStartsWithOneWorker,
        WorkStartsWithoutWorkers,
        WorkStartsWithAllWorkers,
        WorkStartsWithSpecificWorkersCount
    }
}
