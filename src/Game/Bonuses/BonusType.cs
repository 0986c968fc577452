/*
 * Bonus kinds: Continuous and Endless.
 */
namespace Belmera.Game.Bonuses
{
    public enum BonusType
    {
        Continuous,
        Endless
    }
}
