/*
 * Level object event kinds; the example's bush regrows on AnimationEnd.
 */
namespace Belmera.Game.LevelObject
{
    public enum LevelObjectEventType
    {
        Enabled,
        Disabled,
        Destroyed,
        StateChanged,
        AnimationEnd
    }
}
