/*
 * Moves a level object along the nav graph toward a destination chosen by the active state, and
 * carries a backpack of resources. ActivateCurrentState only subscribes to bonus events and
 * computes the speed bonus; OnActivationComplete then picks the destination and raises
 * StartRunning, TargetWaypointNotFound or Idle. While a next point exists, Update pushes the bonus
 * into the NavGraphAgent every frame, raises Moved and feeds the velocity to the animator. It
 * calls RunComplete once when the agent runs out of points during a run, and on arrival the
 * backpack can be emptied into the level resources.
 */
using System;
using System.Collections.Generic;
using Belmera.Common.AnimationBehaviours;
using Belmera.Common.Events;
using Belmera.Game.Bonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses.Speed;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Utils.Cache;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Runner
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(NavGraphAgent))]
    public class RunnerComponent : BaseComponent<RunnerComponentState, RunnerStateType>
    {
        private const float UpdateRate = 0.013f;

        /// <summary>
        /// Holds resources carried until RunComplete moves them to the level; AddToBackpack
        /// appends, duplicates included.
        /// </summary>
        private List<ResourceValue> _backpack;
        /// <summary>
        /// True from setting a destination until the first frame the agent has no next point; it
        /// keeps RunComplete from firing more than once.
        /// </summary>
        private bool _running;
        private NavGraphAgent _agent;
        private Animator _animator;
        private HashSet<string> _animatorParametersForTags;

        [SerializeField, AnimatorParameterSelector]
        private string _animatorBackpackParameter;

        [SerializeField, AnimatorParameterSelector]
        private string _animatorVelocityXParameter;

        [SerializeField, AnimatorParameterSelector]
        private string _animatorVelocityYParameter;

        [SerializeField] private List<RunnerComponentStateSpeedParameter> _speedParameters;
        
        [SerializeField, AnimatorParameterSelector]
        private string _animatorSpeedBonusParameter;

        /// <summary>
        /// Holds the product of all affecting RunnerSpeedBonus modifiers, copied into the agent
        /// every frame.
        /// </summary>
        private float _resultSpeedBonus;
        
        public RunnerStateType CurrentStateType => CurrentState.StateType;

        public bool BackpackIsEmpty => _backpack.Count == 0;

        public void AddToBackpack(IEnumerable<ResourceValue> resourceValues)
        {
            if (resourceValues == null) return;
            // Any non-null call, even with an empty sequence, sets the backpack animator parameter
            // to 1.
            if (!string.IsNullOrEmpty(_animatorBackpackParameter) && _animator != null)
                _animator.SetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorBackpackParameter), 1f);
            _backpack.AddRange(resourceValues);
        }

        protected override void Awake()
        {
            base.Awake();
            _resultSpeedBonus = 1f;
            _agent = GetComponent<NavGraphAgent>();
            // The starting speed comes from the first speed parameter entry, so the list needs at
            // least one.
            _agent.Speed = _speedParameters[0].Speed;
            _backpack = new List<ResourceValue>();
            _animator = GetComponent<Animator>();
            if (_animator == null) return;
            _animatorParametersForTags = new HashSet<string>();
        }

        protected override void ActivateCurrentState()
        {
            // Movement does not start here; destination selection waits for OnActivationComplete.
            SceneSingleton<EventManager>.Instance.AddEventListener<BonusEvent>(OnBonusEvent);
            RefreshResultSpeedBonus();
        }
        
        protected override void OnActivationComplete()
        {
            switch (CurrentState.StateType)
            {
                case RunnerStateType.TaggedWaypoint:
                    var hasSuitablePoint = false;
                    // Tagged objects without a NavGraphPoint, or with no route from the agent
                    // (cost float.MaxValue), are skipped; the first reachable one becomes the
                    // destination.
                    var objectsWithTag = GameObject.FindGameObjectsWithTag(CurrentState.TargetWaypointTag);
                    foreach (var gameObject in objectsWithTag)
                    {
                        var navGraphPoint = gameObject.GetComponent<NavGraphPoint>();
                        if (navGraphPoint == null) continue;
                        
                        var pathCost = SceneSingleton<NavGraph.NavGraph>.Instance.GetPath(_agent, navGraphPoint.AffectedEdges);
                        
                        if (pathCost >= float.MaxValue) continue;
                        
                        _agent.Destination = navGraphPoint.AffectedEdges;
                        hasSuitablePoint = true;
                        _running = true;
                        break;
                    }
                    
                    SceneSingleton<EventManager>.Instance.DispatchEvent(hasSuitablePoint
                        ? new RunnerComponentEvent(RunnerComponentEventType.StartRunning, this)
                        : new RunnerComponentEvent(RunnerComponentEventType.TargetWaypointNotFound, this));
                    break;
                case RunnerStateType.Task:
                    // Requires a WorkerComponent on the same object; its TaskWaypoint becomes the
                    // destination.
                    _agent.Destination = GetComponent<WorkerComponent>().TaskWaypoint;
                    _running = true;
                    SceneSingleton<EventManager>.Instance.DispatchEvent(
                        new RunnerComponentEvent(RunnerComponentEventType.StartRunning, this));
                    break;
                case RunnerStateType.Random:
                    // Activating a Random state throws NotSupportedException.
                    throw new NotSupportedException();
                case RunnerStateType.Idle:
                    SceneSingleton<EventManager>.Instance.DispatchEvent(
                        new RunnerComponentEvent(RunnerComponentEventType.Idle, this));
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected override void DeactivateCurrentState()
        {
            // Clearing _running stops Update from reporting an interrupted run as complete.
            _agent.Destination = null;
            _running = false;
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<BonusEvent>(OnBonusEvent);
        }

        private void OnBonusEvent(BonusEvent bonusEvent)
        {
            if (!(bonusEvent.Target is RunnerSpeedBonus)) return;

            var levelBonus = (RunnerSpeedBonus) bonusEvent.Target;
            if (levelBonus == null || !levelBonus.IsLevelObjectAffected(LevelObject))
                return;

            RefreshResultSpeedBonus();
        }

        private void RefreshResultSpeedBonus()
        {
            // Example: bonuses of 1.2 and 1.5 give 1.8. Without a Level instance the value stays 1
            // and the animator parameter is not updated.
            _resultSpeedBonus = 1f;
            if (SceneSingleton<Level.Level>.Instance == null)
                return;

            foreach (var bonus in SceneSingleton<Level.Level>.Instance.GetBonuses<RunnerSpeedBonus>())
                if (bonus.IsLevelObjectAffected(LevelObject))
                    _resultSpeedBonus *= bonus.SpeedModifier;

            if (!string.IsNullOrEmpty(_animatorSpeedBonusParameter))
                LevelObject.GetComponent<Animator>().SetFloat(
                    AnimatorStringsHashesCache.GetStringHash(_animatorSpeedBonusParameter), _resultSpeedBonus);
        }
        
        private void MoveBackpackToLevelResources()
        {
            if (!string.IsNullOrEmpty(_animatorBackpackParameter) && _animator != null)
                _animator.SetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorBackpackParameter), 0f);
            foreach (var resource in _backpack)
                SceneSingleton<Level.Level>.Instance.ModifyResourceCount(resource);
            // The list is cleared only after this event has been dispatched with it.
            SceneSingleton<EventManager>.Instance.DispatchEvent(
                new RunnerBackpackEvent(RunnerBackpackEventType.ResourcesMovedToTheLevel, this, _backpack));
            _backpack.Clear();
        }

        private void RunComplete()
        {
            switch (CurrentState.StateType)
            {
                case RunnerStateType.TaggedWaypoint:
                case RunnerStateType.Task:
                case RunnerStateType.Random:
                    // Only states with ClearBackpackOnArrival pay the backpack out; otherwise it
                    // is kept for a later run.
                    if (CurrentState.ClearBackpackOnArrival) MoveBackpackToLevelResources();
                    SceneSingleton<EventManager>.Instance.DispatchEvent(
                        new RunnerComponentEvent(RunnerComponentEventType.CompleteRunning, this));
                    break;
                case RunnerStateType.Idle:
                    return;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void Update()
        {
            // Copied every frame so bonus changes reach the agent without extra calls.
            _agent.SpeedBonus = _resultSpeedBonus;
            if (_agent.NextPoint == null)
            {
                if (!_running) return;
                // The flag is cleared before RunComplete so completion fires once per run.
                _running = false;
                RunComplete();
                return;
            }

            // Raised every frame while a next point exists.
            SceneSingleton<EventManager>.Instance.DispatchEvent(
                new RunnerComponentEvent(RunnerComponentEventType.Moved, this));

            // NextPoint is nullable, so velocity is too. It is the offset from position plus
            // Center to the next point: next (5, 3), position (2, 1) and Center (0, 0.5) give (3,
            // 1.5).
            var velocity = _agent.NextPoint - (Vector2) transform.position - _agent.Center;
            if (!string.IsNullOrEmpty(_animatorVelocityXParameter))
                _animator.SetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorVelocityXParameter),
                    velocity.Value.x);
            if (!string.IsNullOrEmpty(_animatorVelocityYParameter))
                _animator.SetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorVelocityYParameter),
                    velocity.Value.y);
        }
    }
}
