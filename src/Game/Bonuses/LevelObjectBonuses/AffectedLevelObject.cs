using System;
using Belmera.Game.LevelObject;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.Bonuses.LevelObjectBonuses
{
    /// <summary>
    /// Class that represents level object 
    /// which is affected by concrete bonus.
    /// </summary>
    [Serializable]
    public class AffectedLevelObject
    {
        /// <summary>
        /// Prefab of level object that is affected.
        /// </summary>
        [SerializeField]
        private GameObject _targetGameObject;

        /// <summary>
        /// Level object states list that are affected.
        /// </summary>
        [SerializeField]
        [StatesListSelector("_targetGameObject")]
        private LevelObjectStatesList _levelObjectStatesList;
        
        /// <summary>
        /// Affected level object.
        /// </summary>
        private LevelObject.LevelObject _targetLevelObject;

        /// <summary>
        /// Is given level object affected by this affected level object.
        /// </summary>
        /// <param name="levelObject">
        /// Level object that is checked.
        /// </param>
        /// <returns>Is given level object affected.</returns>
        public bool IsLevelObjectAffected(LevelObject.LevelObject levelObject)
        {
            // The target component is looked up on first use and cached after that.
            if (_targetLevelObject == null)
            {
                _targetLevelObject =
                    _targetGameObject.GetComponent<LevelObject.LevelObject>();
            }

            // A match needs both an equal tag collection and a current state that is listed here.
            return levelObject.TagCollection
                   .Equals(_targetLevelObject.TagCollection) &&
                   _levelObjectStatesList
                   .Contains(levelObject.CurrentStateName);
        }
    }
}
