// Plain stand-in for the Unity engine, so that the game's scripts can run here.
namespace UnityEngine
{
    /// <summary>Keys of the keyboard that the game reads (letters keep their lower-case ASCII codes).</summary>
    public enum KeyCode
    {
        C = 99,
        S = 115,
        T = 116,
        W = 119,
    }
}
