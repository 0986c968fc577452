// Plain stand-in for the Unity engine, so that the game's scripts can run here.
namespace UnityEngine.UI
{
    /// <summary>A clickable UI control.</summary>
    public class Button : Selectable
    {
    }
}
