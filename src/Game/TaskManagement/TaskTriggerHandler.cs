/*
 * A trigger handler for TaskTrigger that adds nothing to counting except a task membership query.
 * That query is forwarded to the TaskTrigger the handler was built with.
 */
using Belmera.Common.Triggers;
using Belmera.Game.LevelObject;

namespace Belmera.Game.TaskManagement
{
    /// <summary>
    /// Counts task manager events of its trigger's tasks, and tells which tasks those are.
    /// </summary>
    public class TaskTriggerHandler : TriggerWithLevelObjectHandler<TaskInQueueEvent, TaskManagerEventType, TaskInQueue>
    {
        public TaskTriggerHandler(int neededCount, TaskManagerEventType eventType, Trigger<TaskInQueueEvent, TaskManagerEventType, TaskInQueue> trigger)
            : base(neededCount, eventType, trigger)
        {
        }

        public TaskTriggerHandler(int neededCount, TaskManagerEventType eventType, Trigger<TaskInQueueEvent, TaskManagerEventType, TaskInQueue> trigger, LevelObject.LevelObject targetLevelObject)
            : base(neededCount, eventType, trigger, targetLevelObject)
        {
        }

        public bool ContainsTask(Task task)
        {
            // The cast assumes the handler was built with a TaskTrigger, as TaskTrigger.GetHandler
            // does; any other trigger makes it throw InvalidCastException.
            return ((TaskTrigger)Trigger).ContainsTask(task);
        }
    }
}
