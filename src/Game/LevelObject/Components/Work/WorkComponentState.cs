/*
 * Serialized settings for a work component state: a work time, a worker count and a resource-value
 * list for each worker. GetResourcesForWorker returns one worker's list, scaled by a multiplier
 * whenever the multiplier is not 1. GetAllResourcesForWorkers merges every worker's values into a
 * single set, which is built on the first call and then cached.
 */
using System;
using System.Collections.Generic;
using Belmera.Game.Resources;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Work
{
    [Serializable]
    public class WorkComponentState : BaseComponentState<WorkStateType>
    {
        [SerializeField]
        private float _workTime;

        [SerializeField]
        private List<ResourcesForWorker> _resourceValuesForWorkers;

        [SerializeField]
        private int _workersCount;

        private HashSet<ResourceValue> _allResourcesForWorkers;

        public float WorkTime
        {
            get { return _workTime; }
        }

        public int WorkersCount
        {
            get { return _workersCount; }
        }

        public bool HasResourcesForWorkers()
        {
            // Returns false for both a missing list and an empty one; the other methods read the
            // list without a null check.
            return _resourceValuesForWorkers != null && _resourceValuesForWorkers.Count > 0;
        }

        public IEnumerable<ResourceValue> GetResourcesForWorker(int workerIndex, float resourceCountModifier)
        {
            // An index past the end returns null rather than an empty sequence; e.g. with two
            // entries, index 2 gives null.
            if (_resourceValuesForWorkers.Count <= workerIndex)
            {
                return null;
            }

            // A multiplier of exactly 1 returns the stored list itself, not a copy.
            if (Math.Abs(resourceCountModifier - 1.0f) < float.Epsilon)
            {
                return _resourceValuesForWorkers[workerIndex].ResourceValues;
            }

            var result = new List<ResourceValue>();

            foreach (var resourceValue in _resourceValuesForWorkers[workerIndex].ResourceValues)
            {
                // Each value is copied into a new ResourceValue, so stored counts stay unscaled;
                // e.g. count 4 with multiplier 0.5 gives 2.
                var newResourceValue = new ResourceValue();

                newResourceValue.Resource = resourceValue.Resource;
                newResourceValue.Count = resourceValue.Count * resourceCountModifier;

                result.Add(newResourceValue);
            }

            return result;
        }

        public IEnumerable<ResourceValue> GetAllResourcesForWorkers()
        {
            // Built once and never rebuilt, so later changes to the per-worker lists are not
            // reflected. Duplicates are dropped according to ResourceValue equality.
            if (_allResourcesForWorkers != null)
            {
                return _allResourcesForWorkers;
            }

            _allResourcesForWorkers = new HashSet<ResourceValue>();

            foreach (var resourcesForWorker in _resourceValuesForWorkers)
            {
                _allResourcesForWorkers.UnionWith(resourcesForWorker.ResourceValues);
            }

            return _allResourcesForWorkers;
        }

        [Serializable]
        private class ResourcesForWorker
        {
            [SerializeField]
            private List<ResourceValue> _resourceValues;

            public List<ResourceValue> ResourceValues
            {
                get { return _resourceValues; }
            }
        }
    }
}
