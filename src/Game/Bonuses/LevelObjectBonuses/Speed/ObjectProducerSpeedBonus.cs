using UnityEngine;

namespace Belmera.Game.Bonuses.LevelObjectBonuses.Speed
{
    /// <summary>
    /// Bonus that changes speed of object producer.
    /// </summary>
    [CreateAssetMenu(
        menuName = "Belmera/Bonus/Object producer speed bonus",
        fileName = "ObjectProducerSpeedBonus")]
    public class ObjectProducerSpeedBonus : SpeedBonus
    {
    }
}
