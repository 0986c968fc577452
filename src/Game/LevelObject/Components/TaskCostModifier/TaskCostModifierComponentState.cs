/*
 * Empty state that only carries its state type from the base class.
 */
namespace Belmera.Game.LevelObject.Components.TaskCostModifier
{
    [System.Serializable]
    public class TaskCostModifierComponentState : BaseComponentState<TaskCostModifierComponentStateType>
    {
        
    }
}
