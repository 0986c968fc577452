/*
 * A trigger asset for task manager events carrying a TaskInQueue. It accepts an event only when
 * the event's task is in its _tasks list, or that list is empty, and the base checks also pass. It
 * reports the task's target as the event's level object, and its handlers are TaskTriggerHandler
 * instances, with or without a bound level object.
 */
using System.Collections.Generic;
using Belmera.Common.Triggers;
using Belmera.Game.LevelObject;
using UnityEngine;

namespace Belmera.Game.TaskManagement
{
    /// <summary>
    /// Trigger on task manager events about the listed tasks; the level object it matches is the
    /// task's target.
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/Trigger/Task trigger", fileName = "TaskTrigger")]
    public class TaskTrigger : TriggerWithLevelObject<TaskInQueueEvent, TaskManagerEventType, TaskInQueue>
    {
        [SerializeField]
        private List<Task> _tasks;

        public override ITriggerHandler GetHandler()
        {
            return new TaskTriggerHandler(NeededCount, EventType, this);
        }

        public override ITriggerHandler GetHandler(LevelObject.LevelObject levelObject)
        {
            return new TaskTriggerHandler(NeededCount, EventType, this, levelObject);
        }

        public override bool EventFitsConditions(TaskInQueueEvent triggerEvent, TriggerHandler<TaskInQueueEvent, TaskManagerEventType, TaskInQueue> triggerHandler)
        {
            // The task test runs first, so the base check is skipped for tasks outside the list.
            return ContainsTask(triggerEvent.Target.Task) && base.EventFitsConditions(triggerEvent, triggerHandler);
        }

        /// <summary>
        /// An empty list matches every task.
        /// </summary>
        public bool ContainsTask(Task task)
        {
            return _tasks.Count == 0 || _tasks.Contains(task);
        }

        protected override LevelObject.LevelObject GetEventLevelObject(TaskInQueueEvent triggerEvent)
        {
            return triggerEvent.Target.Target;
        }
    }
}
