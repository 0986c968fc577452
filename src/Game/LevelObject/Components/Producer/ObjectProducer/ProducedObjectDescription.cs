/*
 * Pairs a prefab to spawn with the LevelObject state name applied after spawning; the editor
 * selector lists states of the _producedObject field.
 */
using System;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer
{
    [Serializable]
    public class ProducedObjectDescription
    {
        [SerializeField] private GameObject _producedObject;

        [SerializeField, StatesListSelector("_producedObject")]
        private string _levelObjectStateName;
        
        public GameObject ProducedObject => _producedObject;
        public string LevelObjectStateName => _levelObjectStateName;
    }
}
