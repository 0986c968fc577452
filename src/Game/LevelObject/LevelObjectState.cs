/*
 * Serialized data for one named level object state: the animator state to play, whether to
 * randomize its start time, the triggered transitions that leave it, and its tasks. Setting Active
 * passes the flag to every transition, which starts or stops that transition's trigger handler.
 * LevelObjectStatesList holds plain state names, which triggers use for membership checks.
 */
using System;
using System.Collections.Generic;
using Belmera.Game.TaskManagement;
using UnityEngine;

namespace Belmera.Game.LevelObject
{
    [Serializable]
    public class LevelObjectState
    {
        [SerializeField]
        private string _name;

        [SerializeField]
        private string _animatorStateName;

        [SerializeField]
        private bool _randomizeAnimatorStartTime;

        [SerializeField]
        private List<TriggeredStateTransition> _stateTransitions;

        [SerializeField]
        private List<Task> _tasks;

        public string Name
        {
            get { return _name; }
        }

        public string AnimatorStateName
        {
            get { return _animatorStateName; }
        }

        public bool RandomizeAnimatorStartTime
        {
            get { return _randomizeAnimatorStartTime; }
        }

        public List<Task> Tasks
        {
            get { return _tasks; }
        }

        public List<TriggeredStateTransition> StateTransitions
        {
            get { return _stateTransitions; }
        }

        public bool Active
        {
            // Write-only: the state keeps no flag of its own, so nothing can read back whether it
            // is active.
            set
            {
                foreach (var transition in _stateTransitions)
                {
                    transition.Active = value;
                }
            }
        }
    }

    [Serializable]
    public class LevelObjectStatesList
    {
        [SerializeField]
        private List<string> _levelObjectStateNames;

        public bool Contains(string value)
        {
            return _levelObjectStateNames.Contains(value);
        }
    }
}
