/*
 * Task cost modifier state kinds; Default is the only one.
 */
namespace Belmera.Game.LevelObject.Components.TaskCostModifier
{
    public enum TaskCostModifierComponentStateType
    {
        Default
    }
}
