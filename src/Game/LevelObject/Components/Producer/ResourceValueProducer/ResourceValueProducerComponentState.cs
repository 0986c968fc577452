/*
 * Adds to the cycle time the list of resource amounts that each completed cycle applies to the
 * level, one call per entry.
 */
using System;
using System.Collections.Generic;
using Belmera.Game.Resources;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer
{
    [Serializable]
    public class ResourceValueProducerComponentState : BaseProducerComponentState
    {
        [SerializeField] private List<ResourceValue> _resourceValues;
        
        public List<ResourceValue> ResourceValues => _resourceValues;
    }
}
