/*
 * Task cost modifier area event kinds; Modified is the only one.
 */
namespace Belmera.Game.LevelObject.Components.TaskCostModifierArea
{
    public enum TaskCostModifierAreaComponentEventType
    {
        Modified
    }
}
