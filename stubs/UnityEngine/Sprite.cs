// Plain stand-in for the Unity engine, so that the game's scripts can run here.
namespace UnityEngine
{
    /// <summary>A part (rect) of a texture: only the rect is kept here.</summary>
    public sealed class Sprite : Object
    {
        Sprite() { }

        public Rect rect { get; private set; }

        /// <summary>A sprite of the rect of texture, named as the texture.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite
            {
                name = texture == null ? "" : texture.name,
                rect = rect,
            };
        }
    }
}
