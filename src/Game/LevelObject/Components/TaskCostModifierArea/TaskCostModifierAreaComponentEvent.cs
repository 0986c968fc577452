/*
 * Event naming a task cost modifier area subtype, such as Modified, and the area it concerns.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.TaskCostModifierArea
{
    public class TaskCostModifierAreaComponentEvent : BaseEvent<TaskCostModifierAreaComponentEventType, TaskCostModifierAreaComponent>
    {
        public TaskCostModifierAreaComponentEvent(TaskCostModifierAreaComponentEventType eventSubtype, TaskCostModifierAreaComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
