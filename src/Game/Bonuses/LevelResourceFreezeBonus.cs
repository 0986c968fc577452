using System.Collections.Generic;
using Belmera.Game.Resources;
using UnityEngine;

namespace Belmera.Game.Bonuses
{
    [CreateAssetMenu(
        menuName = "Belmera/Bonus/Level resource freeze bonus")]
    public class LevelResourceFreezeBonus : Bonus
    {
        /// <summary>
        /// Type of freeze bonus.
        /// </summary>
        [SerializeField]
        private LevelResourceFreezeBonusType _freezeBonusType;

        /// <summary>
        /// Resources with counts that will be freezed.
        /// </summary>
        [SerializeField]
        private List<Resource> _affectedResources;

        /// <summary>
        /// Type of freeze bonus.
        /// </summary>
        public LevelResourceFreezeBonusType FreezeBonusType
        {
            get { return _freezeBonusType; }
        }

        /// <summary>
        /// Checks if resource is affected by bonus or not.
        /// </summary>
        /// <param name="resource">Resource value to check.</param>
        /// <returns>Is resource affected by this bonus.</returns>
        public bool IsResourceAffected(Resource resource)
        {
            // A resource that is not in the list is left unaffected.
            return _affectedResources.Contains(resource);
        }
    }
}
