using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Utils.Cache;
using Belmera.Utils.Singleton;

namespace Belmera.Game.TaskManagement
{
    /// <summary>
    /// Queues the tasks the player clicks, charges their costs and sends the nearest free fitting
    /// workers to them.
    /// </summary>
    public class TaskManager : SceneSingleton<TaskManager>
    {
        #region Private fields

        private List<WorkerComponent> _workers;
        private List<TaskInQueue> _tasksInQueue;

        #endregion
        #region Unity API

        protected override void Init()
        {
            _workers = new List<WorkerComponent>();
            _tasksInQueue = new List<TaskInQueue>();

            EventManager.Instance.AddEventListener<LevelMouseEvent>(OnLevelMouseEvent);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            EventManager.Instance?.RemoveEventListener<LevelMouseEvent>(OnLevelMouseEvent);
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Registers a worker and at once tries to give it a waiting worker slot.
        /// </summary>
        public void AddWorker(WorkerComponent worker)
        {
            _workers.Add(worker);
            AssignWorkers();
        }

        /// <summary>
        /// Only forgets the worker; a task it holds stays with it.
        /// </summary>
        public void RemoveWorker(WorkerComponent worker)
        {
            _workers.Remove(worker);
        }

        /// <summary>
        /// Queues the task on its target when every cost is available. Resource costs are charged
        /// at once; worker costs are only checked, and become slots for workers. A target holds one
        /// queued task at a time.
        /// </summary>
        public void AddTask(Task task, LevelObject.LevelObject initiator)
        {
            LevelObject.LevelObject target = GetTaskTarget(task, initiator);

            if (target == null || _tasksInQueue.Any(queued => queued.Target == target))
            {
                return;
            }

            var taskInQueue = new TaskInQueue(task, initiator, target);

            if (!taskInQueue.WorkerCosts.Concat(taskInQueue.ResourceCosts).All(cost => cost.IsAvailable()))
            {
                return;
            }

            foreach (TaskCost cost in taskInQueue.ResourceCosts)
            {
                Level.Level.Instance.ModifyResourceCount(cost.Resource, -cost.ResourceCount);
            }

            _tasksInQueue.Add(taskInQueue);
            EventManager.Instance.DispatchEvent(new TaskInQueueEvent(TaskManagerEventType.TaskQueued, taskInQueue));

            AssignWorkers();
        }

        /// <summary>
        /// Drops the task, completes it on its workers and queues its next task for the same
        /// initiator. A task no longer in the queue is ignored.
        /// </summary>
        public void CompleteTask(TaskInQueue taskInQueue)
        {
            if (!_tasksInQueue.Remove(taskInQueue))
            {
                return;
            }

            foreach (WorkerComponent worker in taskInQueue.Workers)
            {
                worker.CompleteTask();
            }

            EventManager.Instance?.DispatchEvent(new TaskInQueueEvent(TaskManagerEventType.TaskComplete, taskInQueue));

            if (taskInQueue.Task.NextTask != null)
            {
                AddTask(taskInQueue.Task.NextTask, taskInQueue.Initiator);
            }

            AssignWorkers();
        }

        /// <summary>
        /// Drops the task and cancels it on its workers; the charged costs are not given back.
        /// </summary>
        public void CancelTask(TaskInQueue taskInQueue)
        {
            if (!_tasksInQueue.Remove(taskInQueue))
            {
                return;
            }

            foreach (WorkerComponent worker in taskInQueue.Workers)
            {
                worker.CancelTask();
            }

            EventManager.Instance?.DispatchEvent(new TaskInQueueEvent(TaskManagerEventType.TaskCancelled, taskInQueue));

            AssignWorkers();
        }

        #endregion
        #region Private methods

        /// <summary>
        /// A click on a level object queues the first task of its current state that the level
        /// allows and that can be paid for.
        /// </summary>
        private void OnLevelMouseEvent(LevelMouseEvent levelMouseEvent)
        {
            if (levelMouseEvent.EventSubtype != LevelMouseEventType.MouseDown)
            {
                return;
            }

            var levelObject = levelMouseEvent.Target as LevelObject.LevelObject;

            if (levelObject == null || levelObject.CurrentState == null)
            {
                return;
            }

            foreach (Task task in levelObject.CurrentState.Tasks)
            {
                if (!Level.Level.Instance.IsTaskAllowed(task) || !task.IsTaskAvailable(levelObject))
                {
                    continue;
                }

                AddTask(task, levelObject);

                return;
            }
        }

        private LevelObject.LevelObject GetTaskTarget(Task task, LevelObject.LevelObject initiator)
        {
            switch (task.TargetType)
            {
                case TaskTargetType.Initiator:
                    return initiator;
                case TaskTargetType.LevelObjectWithTags:
                    return Level.Level.Instance.GetLevelObjectByTags(task.TargetTags);
                case TaskTargetType.Prefab:
                    return Level.Level.Instance.LevelObjects.FirstOrDefault(levelObject =>
                    {
                        var cachablePrefab = levelObject.GetComponent<CachablePrefab>();
                        return cachablePrefab != null && cachablePrefab.PrefabId == task.TargetPrefabId;
                    });
                case TaskTargetType.Instance:
                    return Level.Level.Instance.LevelObjects.FirstOrDefault(levelObject =>
                    {
                        var cachablePrefab = levelObject.GetComponent<CachablePrefab>();
                        return cachablePrefab != null && cachablePrefab.InstanceId == task.TargetInstanceId;
                    });
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Fills every waiting worker slot, in queue order, with the free worker that can act as
        /// the slot's resource and has the shortest path to a free work point of the target. A slot
        /// nobody can fill keeps waiting for the next worker or the next task end.
        /// </summary>
        private void AssignWorkers()
        {
            // Starting a task sends events that may add or end tasks, so a copy is walked.
            foreach (TaskInQueue taskInQueue in _tasksInQueue.ToArray())
            {
                if (taskInQueue.WorkerCosts.Count == 0)
                {
                    continue;
                }

                var workComponent = taskInQueue.Target.GetComponent<WorkComponent>();
                var slot = 0;

                while (slot < taskInQueue.WorkerCosts.Count)
                {
                    var slotResource = (WorkerResource)taskInQueue.WorkerCosts[slot].Resource;

                    WorkerComponent nearestWorker = null;
                    IReadOnlyDictionary<int, float[]> nearestWaypoint = null;
                    // Unreachable work points report float.MaxValue, so they never win.
                    var nearestDistance = float.MaxValue;

                    foreach (WorkerComponent worker in _workers)
                    {
                        var workerResource = worker.WorkerResource as WorkerResource;

                        if (!worker.IsFree() || workerResource == null || !workerResource.CanActAS(slotResource))
                        {
                            continue;
                        }

                        var waypointWithDistance =
                            workComponent.GetNearestFreeWaypointWithDistance(worker.GetComponent<NavGraphAgent>());

                        if (waypointWithDistance.Item2 >= nearestDistance)
                        {
                            continue;
                        }

                        nearestWorker = worker;
                        nearestWaypoint = waypointWithDistance.Item1;
                        nearestDistance = waypointWithDistance.Item2;
                    }

                    if (nearestWorker == null)
                    {
                        slot++;
                        continue;
                    }

                    // The worker joins the task before it hears of it, so listeners of its
                    // TaskRecieved event already find it among the task's workers.
                    taskInQueue.WorkerCosts.RemoveAt(slot);
                    taskInQueue.Workers.Add(nearestWorker);
                    nearestWorker.StartTask(taskInQueue, nearestWaypoint);
                }
            }
        }

        #endregion
    }
}
