using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Belmera.Game.Bonuses.LevelObjectBonuses
{
    /// <summary>
    /// Base class for all bonuses that affect the LevelObject.
    /// </summary>
    public abstract class LevelObjectBonus : Bonus
    {
        /// <summary>
        /// LevelObjects that are affected by this bonus.
        /// </summary>
        [SerializeField]
        private List<AffectedLevelObject> _affectedLevelObjects;

        /// <summary>
        /// Is concrete level object affected by this bonus or not.
        /// </summary>
        /// <param name="levelObject">LevelObject to check.</param>
        /// <returns>Is this level object affected by this bonus.</returns>
        public bool IsLevelObjectAffected(LevelObject.LevelObject levelObject)
        {
            // The object is affected if any one entry matches. With an empty list no object is
            // affected.
            return _affectedLevelObjects
                .Any(
                    affectedLevelObject =>
                        affectedLevelObject.IsLevelObjectAffected(levelObject));
        }
    }
}
