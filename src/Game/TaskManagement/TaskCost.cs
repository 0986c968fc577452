/*
 * Serializable resource cost: a resource and how many of it are needed, with a plain copy
 * constructor and a scaled one.
 */
using System;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.TaskManagement
{
    [Serializable]
    public class TaskCost
    {
        [SerializeField] private Resource _resource;
        [SerializeField] private int _resourceCount;

        public TaskCost(TaskCost taskCost)
        {
            _resource = taskCost._resource;
            _resourceCount = taskCost._resourceCount;
        }

        public TaskCost(TaskCost taskCost, float costModifier)
        {
            _resource = taskCost._resource;
            // Rounds to the nearest integer, with halves going to the even number, so a cost of 5
            // at modifier 0.5 becomes 2.
            _resourceCount = Mathf.RoundToInt(taskCost._resourceCount * costModifier);
        }

        public Resource Resource => _resource;
        public int ResourceCount => _resourceCount;

        public bool IsAvailable()
        {
            // Having exactly the required amount is enough.
            return _resourceCount <= Level.Level.Instance.GetResourceCount(_resource);
        }
    }
}
