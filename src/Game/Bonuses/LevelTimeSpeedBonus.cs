using UnityEngine;

namespace Belmera.Game.Bonuses
{
    [CreateAssetMenu(
        menuName = "Belmera/Bonus/Level time speed bonus")]
    public class LevelTimeSpeedBonus : Bonus
    {
        /// <summary>
        /// Modifiers that multiply base rate to change it.
        /// </summary>
        [SerializeField]
        private float _speedModifier;

        /// <summary>
        /// Property that returns speed modifier value.
        /// </summary>
        public float SpeedModifier
        {
            // This value multiplies the level time rate.
            get { return _speedModifier; }
        }
    }
}
