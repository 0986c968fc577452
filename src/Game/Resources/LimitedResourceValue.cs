/*
 * Resource amount with an integer limit. Nothing here clamps Count to it.
 */
using System;
using UnityEngine;

namespace Belmera.Game.Resources
{
    [Serializable]
    public class LimitedResourceValue : ResourceValue
    {
        [SerializeField] private int _resourceLimit;

        public int ResourceLimit
        {
            get => _resourceLimit;
            set => _resourceLimit = value;
        }
    }
}
