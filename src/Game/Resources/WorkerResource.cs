using System.Collections.Generic;
using UnityEngine;

namespace Belmera.Game.Resources
{
    [CreateAssetMenuAttribute(menuName = "Belmera/Resource/New worker resource")]
    public class WorkerResource : Resource
    {
        [SerializeField] private List<WorkerResource> _alsoCanActAs;

        public IEnumerable<WorkerResource> AlsoCanActAs => _alsoCanActAs;

        /// <summary>
        /// Determines if instance of a class can face as <see cref="workerResource"/> 
        /// </summary>
        public bool CanActAS(WorkerResource workerResource)
        {
            // A worker can always act as itself; any other type must be listed explicitly.
            return workerResource == this || _alsoCanActAs.Contains(workerResource);
        }
    }
}
