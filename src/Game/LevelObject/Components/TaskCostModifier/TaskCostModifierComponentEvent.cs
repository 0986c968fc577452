/*
 * Event naming a task cost modifier subtype and its component, both set by the constructor.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.TaskCostModifier
{
    public class TaskCostModifierComponentEvent : BaseEvent<TaskCostModifierComponentEventType, TaskCostModifierComponent>
    {
        public TaskCostModifierComponentEvent(TaskCostModifierComponentEventType eventSubtype, TaskCostModifierComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
