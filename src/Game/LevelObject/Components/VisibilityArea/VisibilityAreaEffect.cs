/*
 * Visibility area effects: Show or Hide.
 */
namespace Belmera.Game.LevelObject.Components.VisibilityArea
{
    public enum VisibilityAreaEffect
    {
        Show,
        Hide
    }
}
