/*
 * Event that carries a queued task together with a task manager event subtype.
 */
using Belmera.Common.Events;

namespace Belmera.Game.TaskManagement
{
    public class TaskInQueueEvent : BaseEvent<TaskManagerEventType, TaskInQueue>
    {
        public TaskInQueueEvent(TaskManagerEventType eventSubtype, TaskInQueue target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
