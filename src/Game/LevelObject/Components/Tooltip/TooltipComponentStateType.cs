/*
 * Tooltip component state kinds; Default is the only one.
 */
namespace Belmera.Game.LevelObject.Components.Tooltip
{
    public enum TooltipComponentStateType
    {
        Default
    }
}
