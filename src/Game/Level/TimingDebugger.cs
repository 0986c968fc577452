/*
 * Measures elapsed level time for in-progress work, production and running, and for units waiting
 * at bases, and shows it as a debug overlay. Event handlers registered in Init fill dictionaries
 * keyed by component with the level time each activity began, and remove or reset the entry when
 * it ends. While ShowInfo is true, each OnGUI pass draws the elapsed time above each tracked
 * object and opens a window with task counters and the longest wait per base. The work, runner,
 * base and task handlers and the overlay read Level.Instance.CurrentLevelTime with no null check.
 */
using System;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Producer.ObjectProducer;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.UnitsBase;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.TaskManagement;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.Level
{
    public class TimingDebugger : SceneSingleton<TimingDebugger>
    {
        #region Private fields

        /// <summary>
        /// Toggled through ShowInfo; the window's Close button sets it back to false.
        /// </summary>
        private bool _showInfo;
        /// <summary>
        /// Counts TaskComplete events since Init and is never reset.
        /// </summary>
        private int _tasksComplete;
        /// <summary>
        /// Level time of the latest TaskQueued event. It stays 0 until one arrives, so "Time from
        /// last task" equals the level time before the first task.
        /// </summary>
        private float _lastTaskTime;
        /// <summary>
        /// Largest gap since the last queued task, updated only while the window is drawn.
        /// </summary>
        private float _maxTimeFromLastTask;

        /// <summary>
        /// Each start-time dictionary holds one entry per active component: it is added on the
        /// start event and removed on the completion event.
        /// </summary>
        private Dictionary<ObjectProducerComponent, float> _objectProducerStartTime;
        private Dictionary<WorkComponent, float> _workStartTime;
        private Dictionary<RunnerComponent, float> _runnerStartTime;
        /// <summary>
        /// -1 marks a base with no waiting unit; any other value is the level time of the last
        /// arrival.
        /// </summary>
        private Dictionary<UnitsBaseComponent, float> _unitsOnBaseLastArrivalTime;
        /// <summary>
        /// Longest observed wait per base, filled in OnGUI, so bases gain entries only while the
        /// overlay is shown.
        /// </summary>
        private Dictionary<UnitsBaseComponent, float> _maxOnBaseTime;

        #endregion
        #region Public properties

        public bool ShowInfo
        {
            get => _showInfo;
            set => _showInfo = value;
        }

        #endregion
        #region Unity API

        /// <summary>
        /// The dictionaries are created before any listener is added, because the handlers index
        /// them directly.
        /// </summary>
        protected override void Init()
        {
            _maxOnBaseTime = new Dictionary<UnitsBaseComponent, float>();
            _objectProducerStartTime = new Dictionary<ObjectProducerComponent, float>();
            _workStartTime = new Dictionary<WorkComponent, float>();
            _runnerStartTime = new Dictionary<RunnerComponent, float>();
            _unitsOnBaseLastArrivalTime = new Dictionary<UnitsBaseComponent, float>();

            EventManager.Instance.AddEventListener<TaskInQueueEvent>(OnTaskInQueueEvent);

            EventManager.Instance.AddEventListener<UnitsBaseComponentEvent>(OnUnitsBaseEvent);

            EventManager.Instance.AddEventListener<RunnerComponentEvent>(OnRunnerEvent);
            EventManager.Instance.AddEventListener<ObjectProducerEvent>(OnObjectProducerEvent);

            EventManager.Instance.AddEventListener<WorkComponentEvent>(OnWorkEvent);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Null-conditional calls skip removal when no event manager instance exists during
            // teardown.
            EventManager.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskInQueueEvent);

            EventManager.Instance?.RemoveEventListener<UnitsBaseComponentEvent>(OnUnitsBaseEvent);

            EventManager.Instance?.RemoveEventListener<RunnerComponentEvent>(OnRunnerEvent);
            EventManager.Instance?.RemoveEventListener<ObjectProducerEvent>(OnObjectProducerEvent);

            EventManager.Instance?.RemoveEventListener<WorkComponentEvent>(OnWorkEvent);
        }

        private void OnWorkEvent(WorkComponentEvent workComponentEvent)
        {
            switch (workComponentEvent.EventSubtype)
            {
                case WorkComponentEventType.WorkProgress:
                    // Only the first WorkProgress event of a run records a start time. With
                    // progress at 3.0 and 5.0 the start stays 3.0, so at 7.0 the label shows 4.0.
                    if (!_workStartTime.ContainsKey(workComponentEvent.Target))
                    {
                        _workStartTime.Add(workComponentEvent.Target, Level.Instance.CurrentLevelTime);
                    }

                    break;
                case WorkComponentEventType.WorkComplete:
                    if (_workStartTime.ContainsKey(workComponentEvent.Target))
                    {
                        _workStartTime.Remove(workComponentEvent.Target);
                    }

                    break;
            }
        }

        /// <summary>
        /// Unlike the other handlers, this one ignores events when there is no level or no target
        /// component.
        /// </summary>
        private void OnObjectProducerEvent(ObjectProducerEvent objectProducerEvent)
        {
            if(Level.Instance == null)
            {
                return;
            }

            if (objectProducerEvent.Target == null)
            {
                return;
            }

            if (_objectProducerStartTime == null) return;

            switch (objectProducerEvent.EventSubtype)
            {
                case ObjectProducerEventType.StartProduce:
                    if (!_objectProducerStartTime.ContainsKey(objectProducerEvent.Target))
                    {
                        _objectProducerStartTime.Add(objectProducerEvent.Target, Level.Instance.CurrentLevelTime);
                    }

                    break;
                case ObjectProducerEventType.Produced:
                    // A Produced event without a preceding StartProduce leaves the dictionary
                    // unchanged.
                    if (_objectProducerStartTime.ContainsKey(objectProducerEvent.Target))
                    {
                        _objectProducerStartTime.Remove(objectProducerEvent.Target);
                    }

                    break;

            }
            
        }

        private void OnRunnerEvent(RunnerComponentEvent runnerComponentEvent)
        {
            switch (runnerComponentEvent.EventSubtype)
            {
                case RunnerComponentEventType.StartRunning:
                    // Uses the same start/complete pairing as work, keyed by runner component.
                    if (!_runnerStartTime.ContainsKey(runnerComponentEvent.Target))
                    {
                        _runnerStartTime.Add(runnerComponentEvent.Target, Level.Instance.CurrentLevelTime);
                    }

                    break;
                case RunnerComponentEventType.CompleteRunning:
                    if (_runnerStartTime.ContainsKey(runnerComponentEvent.Target))
                    {
                        _runnerStartTime.Remove(runnerComponentEvent.Target);
                    }

                    break;
            }
        }

        private void OnUnitsBaseEvent(UnitsBaseComponentEvent unitsBaseComponentEvent)
        {
            // An event for an unseen base first registers it with -1, before the subtype is
            // checked.
            if (!_unitsOnBaseLastArrivalTime.ContainsKey(unitsBaseComponentEvent.Target))
            {
                _unitsOnBaseLastArrivalTime.Add(unitsBaseComponentEvent.Target, -1);
            }

            // Only UnitArrived starts the wait clock; every other subtype of this event clears it
            // back to -1.
            if (unitsBaseComponentEvent.EventSubtype == UnitsBaseComponentEventType.UnitArrived)
            {
                _unitsOnBaseLastArrivalTime[unitsBaseComponentEvent.Target] = Level.Instance.CurrentLevelTime;
            }
            else
            {
                _unitsOnBaseLastArrivalTime[unitsBaseComponentEvent.Target] = -1;
            }
        }

        private void OnTaskInQueueEvent(TaskInQueueEvent taskInQueueEvent)
        {
            // TaskStarted and TaskCancelled are accepted but change nothing; any subtype outside
            // these four throws.
            switch (taskInQueueEvent.EventSubtype)
            {
                case TaskManagerEventType.TaskQueued:
                    _lastTaskTime = Level.Instance.CurrentLevelTime;
                    break;
                case TaskManagerEventType.TaskComplete:
                    _tasksComplete++;
                    break;
                case TaskManagerEventType.TaskStarted:
                    break;
                case TaskManagerEventType.TaskCancelled:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Unity's immediate-mode GUI calls this at least once per frame, so every label is
        /// recomputed from the stored start times.
        /// </summary>
        private void OnGUI()
        {
            if (!_showInfo)
            {
                return;
            }

            foreach (var workComponent in _workStartTime.Keys)
            {
                // Unity's == treats destroyed components as null, so their entries stay in the
                // dictionary but are skipped.
                if(workComponent == null) { continue; }
                // Labels sit one world unit above the object's pivot.
                var targetPos = Camera.main.WorldToScreenPoint(workComponent.transform.position + new Vector3(0, 1, 0));

                // Screen points count y from the bottom and GUI rectangles count from the top, so
                // y is flipped: on a 1080-pixel screen, a point at y=200 is drawn at 880.
                GUIExtend.LabelOutlined(new Rect(targetPos.x, Screen.height - targetPos.y, 100, 100),
                    (Level.Instance.CurrentLevelTime - _workStartTime[workComponent]).ToString("0.0"), null, null);
            }

            foreach (var producerComponent in _objectProducerStartTime.Keys)
            {
                if(producerComponent == null) { continue; }
                var targetPos = Camera.main.WorldToScreenPoint(producerComponent.transform.position + new Vector3(0, 1, 0));

                GUIExtend.LabelOutlined(new Rect(targetPos.x, Screen.height - targetPos.y, 100, 100),
                    (Level.Instance.CurrentLevelTime - _objectProducerStartTime[producerComponent]).ToString("0.0"), null, null);
            }

            foreach (var runnerComponent in _runnerStartTime.Keys)
            {
                if(runnerComponent == null) { continue; }
                var targetPos = Camera.main.WorldToScreenPoint(runnerComponent.transform.position + new Vector3(0, 1, 0));

                GUIExtend.LabelOutlined(new Rect(targetPos.x, Screen.height - targetPos.y, 100, 100),
                    (Level.Instance.CurrentLevelTime - _runnerStartTime[runnerComponent]).ToString("0.0"), null, null);
            }

            foreach (var unitsBaseComponent in _unitsOnBaseLastArrivalTime.Keys)
            {
                if(unitsBaseComponent == null) { continue; }
                // Bases with no waiting unit (-1) get no label and no maximum update.
                if (_unitsOnBaseLastArrivalTime[unitsBaseComponent] < 0) { continue; }

                if (!_maxOnBaseTime.ContainsKey(unitsBaseComponent))
                {
                    _maxOnBaseTime.Add(unitsBaseComponent, 0);
                }

                // The running maximum grows while a unit waits. Arrival at 10.0 drawn at 14.5
                // gives 4.5, which replaces a lower stored value.
                if (_maxOnBaseTime[unitsBaseComponent] < Level.Instance.CurrentLevelTime -
                    _unitsOnBaseLastArrivalTime[unitsBaseComponent])
                {
                    _maxOnBaseTime[unitsBaseComponent] = Level.Instance.CurrentLevelTime -
                    _unitsOnBaseLastArrivalTime[unitsBaseComponent];
                }

                #region  Debug Info

                var targetPos = Camera.main.WorldToScreenPoint(unitsBaseComponent.transform.position + new Vector3(0, 1, 0));

                GUIExtend.LabelOutlined(new Rect(targetPos.x, Screen.height - targetPos.y, 100, 100),
                    (Level.Instance.CurrentLevelTime - _unitsOnBaseLastArrivalTime[unitsBaseComponent]).ToString("0.0"), null, null);

                #endregion

            }


            // A height of 0 lets GUILayout size the window to its contents; 1003 is the window id.
            GUILayout.Window(1003, new Rect(0f, 0f, 200f, 0f), DrawDebugInfo, "Timings");

        }

        private void DrawDebugInfo(int id)
        {
            GUILayout.Label(string.Format("Level time: {0:0.0}", Level.Instance.CurrentLevelTime));
            GUILayout.Label(string.Format("Tasks complete: {0}", _tasksComplete));
            GUILayout.Label(string.Format("Time from last task: {0:0.0}", Level.Instance.CurrentLevelTime - _lastTaskTime));

            // The maximum is sampled at draw time, so a gap counts only if the window was visible
            // while it elapsed.
            _maxTimeFromLastTask = Mathf.Max(_maxTimeFromLastTask, Level.Instance.CurrentLevelTime - _lastTaskTime);
            GUILayout.Label(string.Format("Max time between tasks: {0:0.0}", _maxTimeFromLastTask));

            GUILayout.Label("Unit is on base max time:");
            
            // Lists only bases that had a waiting unit while the overlay was shown.
            foreach (var unitsBaseComponent in _maxOnBaseTime.Keys)
            {
                if(unitsBaseComponent == null) { continue; }

                GUILayout.Label(string.Format("{0}: {1:0.0}", unitsBaseComponent.name, _maxOnBaseTime[unitsBaseComponent]));

            }

            // Clearing _showInfo makes the next OnGUI return early, hiding labels and window and
            // pausing maximum updates.
            if (GUILayout.Button("Close"))
            {
                _showInfo = false;
            }
        }

        #endregion
    }
}
