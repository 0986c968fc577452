using UnityEngine;

namespace Belmera.Game.Bonuses.LevelObjectBonuses.Speed
{
    /// <summary>
    /// Base class for all bonuses that changes speed value.
    /// </summary>
    public abstract class SpeedBonus : LevelObjectBonus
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
            // This value multiplies the base rate, so 2 doubles the speed and 0.5 halves it.
            get { return _speedModifier; }
        }
    }
}
