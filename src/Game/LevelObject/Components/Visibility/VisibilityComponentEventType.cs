/*
 * Visibility component event kinds: Show and Hide.
 */
namespace Belmera.Game.LevelObject.Components.Visibility
{
    public enum VisibilityComponentEventType
    {
        Show,
        Hide
    }
}
