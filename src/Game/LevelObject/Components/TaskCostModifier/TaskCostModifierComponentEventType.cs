/*
 * Task cost modifier event kinds; Modified is the only one.
 */
namespace Belmera.Game.LevelObject.Components.TaskCostModifier
{
    public enum TaskCostModifierComponentEventType
    {
        Modified
    }
}
