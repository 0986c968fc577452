/*
 * Holds serialized runner settings with read-only getters: a speed paired with core tags, and
 * per-state values for a target waypoint tag, whether to clear the backpack on arrival, and
 * whether to run to a blocker. Nothing here acts on the values; they are set in the inspector and
 * only read through the getters.
 */
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Runner
{
    [System.Serializable]
    public class RunnerComponentStateSpeedParameter {
        [SerializeField] private float _speed;
        [SerializeField, CoreTag] private TagCollection _tags;

        public float Speed {
            get { return _speed; }
        }

        public TagCollection Tags {
            get { return _tags; }
        }
    }
    
    [System.Serializable]
    public class RunnerComponentState : BaseComponentState<RunnerStateType>
    {
        
        [SerializeField] private string _targetWaypointTag;
        [SerializeField] private bool _clearBackpackOnArrival;
        [SerializeField] private bool _runToBlocker;

        public bool ClearBackpackOnArrival {
            get { return _clearBackpackOnArrival; }
        }

        public bool RunToBlocker {
            get { return _runToBlocker; }
        }

        public string TargetWaypointTag {
            get { return _targetWaypointTag; }
        }
    }
    
}
