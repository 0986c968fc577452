/*
 * Resource freeze bonus kinds: FreezeAll, FreezeDecrease and FreezeIncrement.
 */
namespace Belmera.Game.Bonuses
{
    public enum LevelResourceFreezeBonusType
    {
        FreezeAll,
        FreezeDecrease,
        FreezeIncrement
    }
}
