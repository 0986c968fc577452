/*
 * Level mouse event kinds: MouseOver, MouseOut, MouseDown, MouseUp.
 */
namespace Belmera.Game.Level {
    public enum LevelMouseEventType {
        MouseOver,
        MouseOut,
        MouseDown,
        MouseUp
    }
}
