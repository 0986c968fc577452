using UnityEngine;

namespace Belmera.Game.Bonuses.LevelObjectBonuses.Speed
{
    /// <summary> 
    /// Bonus that changes speed of object runners.
    /// </summary>
    [CreateAssetMenu(
        menuName = "Belmera/Bonus/Runner speed bonus",
        fileName = "RunnerSpeedBonus")]
    public class RunnerSpeedBonus : SpeedBonus
    {
    }
}
