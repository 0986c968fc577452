using UnityEngine;

namespace Belmera.Game.Bonuses
{
    [CreateAssetMenu(
        menuName = "Belmera/Bonus/Level time bonus")]
    public class LevelTimeBonus : Bonus
    {
        /// <summary>
        /// Count of seconds to freeze level.
        /// </summary>
        [SerializeField]
        private float _bonusTime;

        /// <summary>
        /// Gets count of seconds that will be added.
        /// </summary>
        public float BonusTime
        {
            // This is a number of seconds.
            get { return _bonusTime; }
        }
    }
}
