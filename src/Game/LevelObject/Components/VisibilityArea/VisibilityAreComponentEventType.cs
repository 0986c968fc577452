/*
 * Visibility area event kinds: Activate and Diactivate.
 */
namespace Belmera.Game.LevelObject.Components.VisibilityArea
{
    public enum VisibilityAreComponentEventType
    {
        Activate,
        Diactivate
    }
}
