/*
 * State listing the GameObjects to show while it is current. The list is exposed as IEnumerable,
 * so readers can iterate it but not replace entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.StatedGameObjects
{
    [System.Serializable]
    public class StatedGameObjectsComponentState : BaseComponentState<StatedGameObjectsComponentStateType>
    {
        [SerializeField] private GameObject[] _gameObjects;

        public IEnumerable<GameObject> GameObjects {
            get { return _gameObjects; }
        }
    }
}
