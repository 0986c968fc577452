using UnityEngine;

namespace Belmera.Game.Bonuses.LevelObjectBonuses.Speed
{
    /// <summary> 
    /// Bonus that changes speed of object works.
    /// </summary>
    [CreateAssetMenu(
        menuName = "Belmera/Bonus/Work speed bonus",
        fileName = "WorkSpeedBonus")]
    public class WorkSpeedBonus : SpeedBonus
    {
    }
}
