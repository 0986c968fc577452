/*
 * Tween component event kinds: TweenStart and TweenComplete.
 */
namespace Belmera.Game.LevelObject.Components.Tween
{
    public enum TweenComponentEventType
    {
        TweenStart,
        TweenComplete
    }
}
