/*
 * Work component event kinds; the example prints WorkComplete.
 */
namespace Belmera.Game.LevelObject.Components.Work
{
    public enum WorkComponentEventType
    {
        WorkProgress,
        WorkComplete
    }
}
