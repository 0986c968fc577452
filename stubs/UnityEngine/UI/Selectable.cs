// Plain stand-in for the Unity engine, so that the game's scripts can run here.
namespace UnityEngine.UI
{
    /// <summary>A UI control that can look different when highlighted, pressed or disabled.</summary>
    public class Selectable : MonoBehaviour
    {
        public enum Transition
        {
            None,
            ColorTint,
            SpriteSwap,
            Animation,
        }

        [SerializeField] Transition _transition = Transition.ColorTint;
        [SerializeField] SpriteState _spriteState;

        public Transition transition { get { return _transition; } set { _transition = value; } }

        /// <summary>The sprites of SpriteSwap (a copy: set it back after changing it).</summary>
        public SpriteState spriteState { get { return _spriteState; } set { _spriteState = value; } }
    }
}
