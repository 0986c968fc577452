using Belmera.Game.TaskManagement;
using UnityEngine;

namespace Belmera.Game.Bonuses.LevelObjectBonuses
{
    /// <summary>
    /// Bonus that changes count of needed resources for object works.
    /// </summary>
    [CreateAssetMenu(
        menuName = "Belmera/Bonus/WorkResourcesBonus",
        fileName = "WorkResourcesBonus")]
    public class WorkResourcesBonus : LevelObjectBonus
    {
        /// <summary>
        /// Modifier that multiply base resource count needed for work.
        /// </summary>
        [SerializeField]
        private float _resourceCountModifier;

        /// <summary>
        /// Property that returns resource count modifier value.
        /// </summary>
        public float ResourceCountModifier
        {
            // This value multiplies the resource count a work needs, so 0.5 with a base of 10
            // gives 5.
            get { return _resourceCountModifier; }
        }
    }
}
