/*
 * Serializable pairing of a resource asset with a fractional amount.
 */
using System;
using UnityEngine;

namespace Belmera.Game.Resources
{
    [Serializable]
    public class ResourceValue
    {
        [SerializeField] private Resource _resource;
        [SerializeField] private float _count;

        public Resource Resource
        {
            get => _resource;
            set => _resource = value;
        }

        public float Count
        {
            get => _count;
            set => _count = value;
        }
    }
}
