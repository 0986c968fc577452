using UnityEngine;

namespace Belmera.Game.Bonuses.LevelObjectBonuses.Speed
{
    /// <summary>
    /// Bonus that changes speed of object workers.
    /// </summary>
    [CreateAssetMenu(
        menuName = "Belmera/Bonus/Worker speed bonus",
        fileName = "WorkerSpeedBonus")]
    public class WorkerSpeedBonus : SpeedBonus
    {
    }
}
