/*
 * Makes a level object a worker that takes tasks and reports them back through the event manager.
 * While its state is active, it is registered with the task manager and counted once in the
 * level's count of its state's resource. StartTask gives it a task and a waypoint. When its
 * optional runner finishes a run in the Task state, it raises TaskStarted, which a work component
 * counts as an arrival. A scriptable trigger and its handler count these worker events, with a
 * check at the end of the first frame for a condition already true at start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.AnimationBehaviours;
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Game.Bonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses.Speed;
using Belmera.Game.Level;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using Belmera.Utils.Cache;
using UnityEngine;
using Task = Belmera.Game.TaskManagement.Task;

namespace Belmera.Game.LevelObject.Components.Worker
{
    [DisallowMultipleComponent]
    public class WorkerComponent : BaseComponent<WorkerComponentState, WorkerComponentStateType>
    {
        [SerializeField, AnimatorParameterSelector]
        private string _animatorSpeedBonusParameter;

        /// <summary>
        /// Product of every affecting WorkerSpeedBonus; a work component sums these to set its
        /// speed.
        /// </summary>
        private float _resultSpeedBonus;

        /// <summary>
        /// Path-graph edges of the work point this worker was sent to with its task.
        /// </summary>
        private IReadOnlyDictionary<int, float[]> _taskWaypoint;

        //Optional
        private RunnerComponent _runnerComponent;

        public Resource WorkerResource => CurrentState.Resource;

        public IReadOnlyDictionary<int, float[]> TaskWaypoint => _taskWaypoint;
        public TaskInQueue CurrentTask { get; private set; }
        public float ResultSpeedBonus => _resultSpeedBonus;

        #region Unity Methods

        protected override void Awake()
        {
            base.Awake();

            _runnerComponent = GetComponent<RunnerComponent>();
        }

        #endregion


        #region State Methods

        /// <summary>
        /// Each activation adds one to the level count of this state's resource, and each
        /// deactivation removes one, so the count tracks active workers.
        /// </summary>
        protected override void ActivateCurrentState()
        {
            SceneSingleton<TaskManager>.Instance.AddWorker(this);
            SceneSingleton<Level.Level>.Instance.ModifyResourceCount(CurrentState.Resource, 1);

            SceneSingleton<EventManager>.Instance.AddEventListener<BonusEvent>(OnBonusEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<RunnerComponentEvent>(OnRunnerEvent);

            RefreshResultSpeedBonus();
        }

        protected override void OnActivationComplete()
        {
        }

        /// <summary>
        /// Null-conditional calls let deactivation go on when the event manager, level or task
        /// manager singleton is absent.
        /// </summary>
        protected override void DeactivateCurrentState()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<BonusEvent>(OnBonusEvent);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<RunnerComponentEvent>(OnRunnerEvent);
            SceneSingleton<Level.Level>.Instance?.ModifyResourceCount(CurrentState.Resource, -1);
            SceneSingleton<TaskManager>.Instance?.RemoveWorker(this);
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Free means having an active state of type Active and no task. Where a runner is present,
        /// its backpack must also be empty, so a worker still carrying resources gets no new task.
        /// </summary>
        public bool IsFree()
        {
            return CurrentState != null && CurrentTask == null &&
                   (_runnerComponent == null || _runnerComponent.BackpackIsEmpty) &&
                   CurrentState.StateType == WorkerComponentStateType.Active;
        }

        /// <summary>
        /// A worker that already has a task ignores the call; the task is not replaced.
        /// </summary>
        public void StartTask(TaskInQueue newTask, IReadOnlyDictionary<int, float[]> taskWaypoint)
        {
            if (CurrentTask != null)
                return;

            CurrentTask = newTask;
            _taskWaypoint = taskWaypoint;

            SceneSingleton<EventManager>.Instance.DispatchEvent(new WorkerComponentEvent(
                WorkerComponentEventType.TaskRecieved, this));
        }

        /// <summary>
        /// The event goes out before the task is cleared, so listeners such as
        /// WorkerComponentTrigger still read CurrentTask from the event's target.
        /// </summary>
        public void CompleteTask()
        {
            if (CurrentTask == null)
                return;

            SceneSingleton<EventManager>.Instance?.DispatchEvent(new WorkerComponentEvent(
                WorkerComponentEventType.TaskComplete, this));
            ClearTask();
        }

        public void CancelTask()
        {
            if (CurrentTask == null)
                return;

            SceneSingleton<EventManager>.Instance?.DispatchEvent(new WorkerComponentEvent(
                WorkerComponentEventType.TaskCancelled, this));
            ClearTask();
        }

        /// <summary>
        /// Does nothing when the object has no runner component.
        /// </summary>
        public void AddResourceValuesToBackpack(IEnumerable<ResourceValue> resourceValues)
        {
            _runnerComponent?.AddToBackpack(resourceValues);
        }

        private void ClearTask()
        {
            CurrentTask = null;
        }

        #endregion

        private void OnBonusEvent(BonusEvent bonusEvent)
        {
            if (!(bonusEvent.Target is WorkerSpeedBonus))
                return;

            var bonus = (WorkerSpeedBonus)bonusEvent.Target;
            if (bonus == null || !bonus.IsLevelObjectAffected(LevelObject))
                return;

            RefreshResultSpeedBonus();
        }

        /// <summary>
        /// Same product rule as the work component: affecting modifiers 1.2 and 1.5 give 1.8. The
        /// Animator is looked up again on each refresh.
        /// </summary>
        private void RefreshResultSpeedBonus()
        {
            _resultSpeedBonus = 1f;

            if (SceneSingleton<Level.Level>.Instance == null)
                return;

            var bonuses = SceneSingleton<Level.Level>.Instance.GetBonuses<WorkerSpeedBonus>();

            foreach (var bonus in bonuses)
            {
                if (bonus.IsLevelObjectAffected(LevelObject))
                {
                    _resultSpeedBonus *= bonus.SpeedModifier;
                }
            }

            if (!string.IsNullOrEmpty(_animatorSpeedBonusParameter))
            {
                var animator = LevelObject.GetComponent<Animator>();
                animator.SetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorSpeedBonusParameter),
                    _resultSpeedBonus);
            }
        }

        /// <summary>
        /// Only a finished run of this object's own runner, while this component is active,
        /// matters. A run counts as arrival only when the runner is in its Task state.
        /// </summary>
        private void OnRunnerEvent(RunnerComponentEvent runnerComponentEvent)
        {
            if (!Active || runnerComponentEvent.Target.LevelObject != LevelObject ||
                runnerComponentEvent.EventSubtype != RunnerComponentEventType.CompleteRunning)
                return;

            if (runnerComponentEvent.Target.CurrentStateType == RunnerStateType.Task)
            {
                SceneSingleton<EventManager>.Instance.DispatchEvent(new WorkerComponentEvent(
                    WorkerComponentEventType.TaskStarted, this));
            }
        }
    }

    public class WorkerComponentEvent : BaseEvent<WorkerComponentEventType, WorkerComponent>
    {
        public WorkerComponentEvent(WorkerComponentEventType eventSubtype, WorkerComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }

    /// <summary>
    /// Serialized worker state naming the resource this worker is counted as.
    /// </summary>
    [Serializable]
    public class WorkerComponentState : BaseComponentState<WorkerComponentStateType>
    {
        [SerializeField] private Resource _resource;

        public Resource Resource => _resource;
    }

    /// <summary>
    /// Counts worker events for a trigger. When bound to a level object, it also counts once at the
    /// end of the first frame if the condition already holds.
    /// </summary>
    public class
        WorkerComponentTriggerHandler : TriggerWithLevelObjectHandler<WorkerComponentEvent, WorkerComponentEventType,
            WorkerComponent>
    {
        private Coroutine _checkCoroutine;

        public WorkerComponentTriggerHandler(int neededCount, WorkerComponentEventType eventType,
            Trigger<WorkerComponentEvent, WorkerComponentEventType, WorkerComponent> trigger) : base(neededCount,
            eventType, trigger)
        {
        }

        /// <summary>
        /// Only this constructor sets Target; a handler built without a level object has none, so
        /// its delayed check never counts.
        /// </summary>
        public WorkerComponentTriggerHandler(int neededCount, WorkerComponentEventType eventType,
            Trigger<WorkerComponentEvent, WorkerComponentEventType, WorkerComponent> trigger,
            LevelObject targetLevelObject) : base(neededCount, eventType, trigger, targetLevelObject)
        {
            TargetLevelObject = targetLevelObject;
            Target = targetLevelObject.GetComponent<WorkerComponent>();
        }

        public WorkerComponent Target { get; }

        public override void Start()
        {
            base.Start();

            if (TargetLevelObject != null)
            {
                // The check runs as a coroutine on the target object, so stopping or destroying
                // that object ends it too.
                _checkCoroutine = TargetLevelObject.StartCoroutine(DelayedCheck());
            }
        }

        public override void Stop()
        {
            base.Stop();

            if (_checkCoroutine != null && TargetLevelObject != null)
                TargetLevelObject.StopCoroutine(_checkCoroutine);
        }

        /// <summary>
        /// Waiting for the end of the frame lets the worker's state settle before the check. A null
        /// event asks the trigger to test the worker's present state rather than an event.
        /// </summary>
        private System.Collections.IEnumerator DelayedCheck()
        {
            yield return new WaitForEndOfFrame();

            if (Trigger.EventFitsConditions(null, this))
            {
                IncreaseCount();
            }
        }
    }

    /// <summary>
    /// Trigger asset for worker events, optionally restricted to particular tasks.
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/Trigger/Worker trigger", fileName = "WorkerTrigger")]
    public class WorkerComponentTrigger : TriggerWithLevelObject<
        WorkerComponentEvent, WorkerComponentEventType, WorkerComponent>
    {
        [SerializeField]
        private List<Task> _possibleTasks;

        public override ITriggerHandler GetHandler()
        {
            return new WorkerComponentTriggerHandler(NeededCount, EventType, this);
        }

        public override ITriggerHandler GetHandler(LevelObject levelObject)
        {
            return new WorkerComponentTriggerHandler(NeededCount, EventType, this, levelObject);
        }

        /// <summary>
        /// For a null event, TaskCancelled matches a worker with no task and TaskRecieved matches
        /// one with a task; other event types never match. For a real event, an empty task list
        /// accepts any task. Otherwise the worker's current task must be one of those listed, and
        /// then the base conditions must also pass.
        /// </summary>
        public override bool EventFitsConditions(WorkerComponentEvent triggerEvent,
            TriggerHandler<WorkerComponentEvent, WorkerComponentEventType, WorkerComponent> triggerHandler)
        {
            if (triggerEvent == null)
            {
                var targetHandler = triggerHandler as WorkerComponentTriggerHandler;

                if (targetHandler == null || targetHandler.Target == null)
                    return false;

                if (EventType == WorkerComponentEventType.TaskCancelled && targetHandler.Target.CurrentTask == null)
                    return true;

                if (EventType == WorkerComponentEventType.TaskRecieved && targetHandler.Target.CurrentTask != null)
                    return true;

                return false;
            }

            return (_possibleTasks.Count == 0 || _possibleTasks.Contains(triggerEvent.Target.CurrentTask.Task)) &&
                   base.EventFitsConditions(triggerEvent, triggerHandler);
        }

        protected override LevelObject GetEventLevelObject(WorkerComponentEvent triggerEvent)
        {
            return triggerEvent.Target.LevelObject;
        }
    }
}
