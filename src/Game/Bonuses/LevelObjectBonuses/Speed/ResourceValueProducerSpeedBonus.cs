using UnityEngine;

namespace Belmera.Game.Bonuses.LevelObjectBonuses.Speed
{
    /// <summary>
    /// Bonus that changes speed of resource produce.
    /// </summary>
    [CreateAssetMenu(
        menuName = "Belmera/Bonus/Resource value producer speed bonus",
        fileName = "ResourceValueProducerSpeedBonus")]
    public class ResourceValueProducerSpeedBonus : SpeedBonus
    {
    }
}
