/*
 * Runs a timed job on a level object once a queued task and enough arriving workers satisfy the
 * current state's start rule. A task queued through the event manager for this object becomes
 * CurrentTask. Each TaskStarted event from one of that task's workers adds the worker to a set and
 * re-checks the start rule. Once started, a coroutine raises WorkProgress toward 1 at a rate set
 * by work time, worker speed and speed bonuses. At 1 it hands resources to the workers who
 * arrived, raises WorkComplete and completes the task with the task manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.AnimationBehaviours;
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Game.Bonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses.Speed;
using Belmera.Game.LevelObject.Components.StatedGameObjects;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using Belmera.Utils.Cache;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Work
{
    [DisallowMultipleComponent, RequireComponent(typeof(StatedGameObjectsComponent))]
    public class WorkComponent : BaseComponent<WorkComponentState, WorkStateType>
    {
        [SerializeField, AnimatorParameterSelector]
        private string _animatorProgressParameter;

        [SerializeField, AnimatorParameterSelector]
        private string _animatorSpeedBonusParameter;

        // Optional. If not set - all NavGraphPoints is children of the object
        [SerializeField] private NavGraphPoint[] _workPoints;

        private bool _workStarted;

        /// <summary>
        /// Workers of CurrentTask that have reported arriving; being a set, a repeated report from
        /// the same worker counts once.
        /// </summary>
        private HashSet<WorkerComponent> _workersStarted;
        private Coroutine _workCoroutine;
        /// <summary>
        /// Product of every WorkSpeedBonus affecting this object; 1 when none applies.
        /// </summary>
        private float _resultSpeedBonus;

        private Animator _animator;
        /// <summary>
        /// Scaled Time.time of the previous progress step, used to measure each step's elapsed
        /// time.
        /// </summary>
        private float _lastStepTime;

        public bool WorkStarted => _workStarted;
        public float WorkTime => CurrentState?.WorkTime ?? 0f;
        public float WorkProgress { get; private set; }
        public TaskInQueue CurrentTask { get; private set; }
        /// <summary>
        /// With no active state this reports WorkStartsWithoutWorkers.
        /// </summary>
        public WorkStateType CurrentStateType => CurrentState?.StateType ?? WorkStateType.WorkStartsWithoutWorkers;

        /// <summary>
        /// Uses the serialized work points, or all child NavGraphPoints when none are set, and
        /// returns the first; LINQ First throws if there are none at all.
        /// </summary>
        public NavGraphPoint GetWorkpoint()
        {
            var workpoints = _workPoints;
            if (workpoints == null || workpoints.Length == 0)
                workpoints = GetComponentsInChildren<NavGraphPoint>();

            return workpoints.First();
        }

        /// <summary>
        /// Returns the edges of the work point with the shortest path from fromEdges, plus that
        /// distance. On a tie the earlier point wins. If there are no points, or every distance is
        /// float.MaxValue, the edges are null and the distance is float.MaxValue.
        /// </summary>
        public Tuple<IReadOnlyDictionary<int, float[]>, float> GetNearestFreeWaypointWithDistance(
            IReadOnlyDictionary<int, float[]> fromEdges, bool allowBlocked = false)
        {
            var result = float.MaxValue;
            NavGraphPoint resultPoint = null;

            var workpoints = _workPoints;
            if (workpoints == null || workpoints.Length == 0)
                workpoints = GetComponentsInChildren<NavGraphPoint>();

            foreach (var waypoint in workpoints)
            {
                var distance = SceneSingleton<NavGraph.NavGraph>.Instance.GetPath(fromEdges, waypoint.AffectedEdges,
                    null, allowBlocked);

                if (distance >= result)
                    continue;

                result = distance;
                resultPoint = waypoint;
            }

            return new Tuple<IReadOnlyDictionary<int, float[]>, float>(resultPoint?.AffectedEdges, result);
        }

        #region Unity Methods

        protected override void Awake()
        {
            base.Awake();

            _workersStarted = new HashSet<WorkerComponent>();

            // Registered in Awake, not per state, so a task queued while no state is active still
            // becomes CurrentTask.
            SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTaskManagerEvent);

            _animator = LevelObject.GetComponent<Animator>();
        }

        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskManagerEvent);
        }

        #region State Methods

        /// <summary>
        /// Starting a state resets progress and arrivals before checking the start rule. A state
        /// that starts without workers begins work here, before the worker listener is even added.
        /// </summary>
        protected override void ActivateCurrentState()
        {
            WorkProgress = 0f;

            UpdateAnimatorProgressParameter();

            _workersStarted.Clear();
            _workStarted = false;

            CheckWorkCanBeStarted();
            RefreshResultSpeedBonus();

            SceneSingleton<EventManager>.Instance.AddEventListener<WorkerComponentEvent>(OnWorkerEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<BonusEvent>(OnBonusEvent);
        }

        protected override void OnActivationComplete()
        {
        }

        /// <summary>
        /// A started task is completed and work stopped. A queued task that never started is
        /// cancelled through the task manager. With no task, any task-free work coroutine is simply
        /// stopped.
        /// </summary>
        protected override void DeactivateCurrentState()
        {
            if (CurrentTask != null && _workStarted)
            {
                SceneSingleton<TaskManager>.Instance?.CompleteTask(CurrentTask);
                StopWork();
            }
            else if (CurrentTask != null)
            {
                SceneSingleton<TaskManager>.Instance?.CancelTask(CurrentTask);
            }
            else
            {
                StopWork();
            }

            SceneSingleton<EventManager>.Instance?.RemoveEventListener<WorkerComponentEvent>(OnWorkerEvent);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<BonusEvent>(OnBonusEvent);
        }

        #endregion

        /// <summary>
        /// Any change to an affecting WorkSpeedBonus triggers a full recount, so added and removed
        /// bonuses are both reflected.
        /// </summary>
        private void OnBonusEvent(BonusEvent bonusEvent)
        {
            if (!(bonusEvent.Target is WorkSpeedBonus))
                return;

            var bonus = (WorkSpeedBonus)bonusEvent.Target;
            if (bonus == null || !bonus.IsLevelObjectAffected(LevelObject))
                return;

            RefreshResultSpeedBonus();
        }

        /// <summary>
        /// Multiplies the modifiers of every affecting bonus: 1.5 and 2 give 3. The product also
        /// goes to the optional animator speed parameter.
        /// </summary>
        private void RefreshResultSpeedBonus()
        {
            _resultSpeedBonus = 1f;

            if (SceneSingleton<Level.Level>.Instance == null)
                return;
            
            var bonuses = SceneSingleton<Level.Level>.Instance.GetBonuses<WorkSpeedBonus>();

            foreach (var bonus in bonuses)
            {
                if (bonus.IsLevelObjectAffected(LevelObject))
                {
                    _resultSpeedBonus *= bonus.SpeedModifier;
                }
            }
            
            if (!string.IsNullOrEmpty(_animatorSpeedBonusParameter))
            {
                _animator.SetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorSpeedBonusParameter),
                    _resultSpeedBonus);
            }
        }

        /// <summary>
        /// Decides from the state's start rule whether work can begin; calls after work has started
        /// do nothing.
        /// </summary>
        private void CheckWorkCanBeStarted()
        {
            if (_workStarted)
                return;

            switch (CurrentState.StateType)
            {
                // One arrived worker is enough, though it then works at reduced speed (see
                // CurrentWorkSpeed).
                case WorkStateType.WorkStartsWithOneWorker:
                    if (CurrentTask == null)
                        break;

                    if (_workersStarted.Count > 0)
                        StartWork();
                    break;
                case WorkStateType.WorkStartsWithoutWorkers:
                    StartWork();
                    break;
                // Needs every worker slot of the task filled: with one worker cost and two
                // assigned workers, three arrivals are required.
                case WorkStateType.WorkStartsWithAllWorkers:
                    if (CurrentTask == null)
                        break;

                    if (_workersStarted.Count == CurrentTask.WorkerCosts.Count + CurrentTask.Workers.Count)
                        StartWork();
                    break;
                case WorkStateType.WorkStartsWithSpecificWorkersCount:
                    if (CurrentTask == null)
                        break;

                    if (_workersStarted.Count >= CurrentState.WorkersCount)
                        StartWork();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Scales progress for the one-worker rule; the other rules always work at full speed 1.
        /// </summary>
        private float CurrentWorkSpeed()
        {
            switch (CurrentState.StateType)
            {
                case WorkStateType.WorkStartsWithOneWorker:
                    if (CurrentTask == null)
                        return 0f;

                    // Sum of arrived workers' speed bonuses divided by total worker slots: one
                    // worker with bonus 1 out of two slots gives 0.5, so the job takes twice its
                    // WorkTime.
                    var speed = 0f;

                    foreach (var workerComponent in _workersStarted)
                    {
                        speed += workerComponent.ResultSpeedBonus;
                    }

                    return speed / (CurrentTask.WorkerCosts.Count + CurrentTask.Workers.Count);
                case WorkStateType.WorkStartsWithoutWorkers:
                case WorkStateType.WorkStartsWithAllWorkers:
                case WorkStateType.WorkStartsWithSpecificWorkersCount:
                    return 1;
            }

            return 0;
        }

        private void StartWork()
        {
            if (CurrentTask != null)
            {
                SceneSingleton<EventManager>.Instance.DispatchEvent(new TaskInQueueEvent(
                    TaskManagerEventType.TaskStarted, CurrentTask));
            }

            // Unity runs the coroutine up to its first yield inside StartCoroutine, so
            // _workStarted is already true when this returns and CheckWorkCanBeStarted won't start
            // a second run.
            _workCoroutine = StartCoroutine(PerformWork());
        }

        /// <summary>
        /// Resets the animator progress to 0 and clears CurrentTask. It leaves WorkProgress as it
        /// is; ActivateCurrentState resets that.
        /// </summary>
        public void StopWork()
        {
            if (_animator != null && !string.IsNullOrEmpty(_animatorProgressParameter))
            {
                _animator.SetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorProgressParameter), 0f);
            }

            if (_workCoroutine != null)
                StopCoroutine(_workCoroutine);
            _workStarted = false;
            CurrentTask = null;
        }

        private System.Collections.IEnumerator PerformWork()
        {
            // Progress advances about every 0.1 s of scaled time. The scaled elapsed time is turned
            // back into real time below a scale of 1, so time slowed below 1 does not slow the work.
            var wait = new WaitForSeconds(0.1f);
            _lastStepTime = Time.time;
            _workStarted = true;

            while (WorkProgress < 1f)
            {
                // On the first pass this is 0, since _lastStepTime was just set, so the first step
                // adds no progress.
                var lastTime = Time.time - _lastStepTime;
                _lastStepTime = Time.time;

                // With WorkTime 10, speed 1, bonus 1 and time scale 1, each 0.1 s step adds 0.01.
                // At scale 0.5 a step covers 0.1 s of scaled time, divided by 0.5 that adds 0.02,
                // and the step lasts 0.2 real seconds. Progress is not clamped and can pass 1 on
                // the last step.
                WorkProgress += lastTime / (Time.timeScale > 0 && Time.timeScale < 1 ? Time.timeScale : 1) / CurrentState.WorkTime *
                                CurrentWorkSpeed() * _resultSpeedBonus;

                UpdateAnimatorProgressParameter();

                SceneSingleton<EventManager>.Instance.DispatchEvent(new WorkComponentEvent(
                    WorkComponentEventType.WorkProgress, this));
                yield return wait;
            }

            // After the loop, further arrival events are ignored, so the set of paid workers is
            // fixed.
            SceneSingleton<EventManager>.Instance.RemoveEventListener<WorkerComponentEvent>(OnWorkerEvent);

            if (CurrentState.HasResourcesForWorkers())
            {
                // Product of every affecting WorkResourcesBonus: modifiers 2 and 1.5 give a 3x
                // resource count.
                var resourcesMultiplyer = SceneSingleton<Level.Level>.Instance.GetBonuses<WorkResourcesBonus>()
                    .Where(resourceBonus => { return resourceBonus.IsLevelObjectAffected(LevelObject); })
                    .Aggregate(1f,
                        (current, resourceBonus) => { return current * resourceBonus.ResourceCountModifier; });

                var i = 0;
                // The index passed for each worker follows the hash set's enumeration order, not
                // arrival order.
                foreach (var worker in _workersStarted)
                {
                    worker.AddResourceValuesToBackpack(CurrentState.GetResourcesForWorker(i, resourcesMultiplyer));
                    i++;
                }
            }


            SceneSingleton<EventManager>.Instance.DispatchEvent(new WorkComponentEvent(
                WorkComponentEventType.WorkComplete, this));

            if (CurrentTask == null)
                yield break;

            // CurrentTask is cleared before CompleteTask. Anything reading it during that call,
            // including a DeactivateCurrentState, finds no task and won't complete it a second
            // time.
            var task = CurrentTask;
            CurrentTask = null;

            SceneSingleton<TaskManager>.Instance.CompleteTask(task);
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Only TaskStarted events from workers assigned to CurrentTask count as arrivals.
        /// </summary>
        private void OnWorkerEvent(WorkerComponentEvent baseEvent)
        {
            if (baseEvent.EventSubtype != WorkerComponentEventType.TaskStarted || CurrentTask == null ||
                !CurrentTask.Workers.Contains(baseEvent.Target))
                return;

            _workersStarted.Add(baseEvent.Target);
            CheckWorkCanBeStarted();
        }

        private void OnTaskManagerEvent(TaskInQueueEvent baseEvent)
        {
            if (baseEvent.EventSubtype == TaskManagerEventType.TaskQueued &&
                baseEvent.Target.Target == LevelObject)
            {
                // A later TaskQueued for this object replaces the current task without cancelling
                // it.
                CurrentTask = baseEvent.Target;
            }
        }

        #endregion

        private void UpdateAnimatorProgressParameter()
        {
            if (_animator != null && !string.IsNullOrEmpty(_animatorProgressParameter))
            {
                _animator.SetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorProgressParameter), WorkProgress);
            }
        }

        /// <summary>
        /// Looks up the work state linked to the named level object state; null when there is none.
        /// </summary>
        public IEnumerable<ResourceValue> GetResourcesForWorker(string levelObjectStateName)
        {
            var state = GetInnerStateForLevelObjectState(levelObjectStateName);
            return state?.GetAllResourcesForWorkers();
        }

        /// <summary>
        /// Checks every configured state, not only the current one.
        /// </summary>
        public bool HasResorcesForWorker()
        {
            foreach (var componentState in ComponentStates)
            {
                if (componentState.HasResourcesForWorkers())
                    return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Event raised for progress steps and for completion, with the work component as target.
    /// </summary>
    public class WorkComponentEvent : BaseEvent<WorkComponentEventType, WorkComponent>
    {
        public WorkComponentEvent(WorkComponentEventType eventSubtype, WorkComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
