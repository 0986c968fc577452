/*
 * Configures an object producer state: the prefabs spawned per cycle, fallback spawn Positions
 * used in turn, a tag whose nearest object becomes the spawn point, and a tag for the base whose
 * reachability is checked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer
{
    [Serializable]
    public class ObjectProducerComponentState : BaseProducerComponentState
    {
        [SerializeField] private Transform[] _positions;
        [SerializeField] private string _nearestPointTag;
        [SerializeField] private string _basePointTag;
        [SerializeField] private List<ProducedObjectDescription> _objects;
        
        public IEnumerable<ProducedObjectDescription> Objects => _objects;
        public IReadOnlyList<Transform> Positions => _positions;
        public string NearestPointTag => _nearestPointTag;
        public string BasePointTag => _basePointTag;
    }
}
