/*
 * UI elements positions state kinds; Default is the only one.
 */
namespace Belmera.Game.LevelObject.Components.UIElementsPositions
{
    public enum UIElementsPositionsComponentStateType
    {
        Default
    }
}
