// Plain stand-in for the Unity engine, so that the game's scripts can run here.
namespace UnityEngine.UI
{
    /// <summary>A UI picture showing a sprite.</summary>
    public class Image : MonoBehaviour
    {
        [SerializeField] Sprite _sprite;
        [SerializeField] Vector2 _sizeDelta = new Vector2(100f, 100f);

        public Sprite sprite { get { return _sprite; } set { _sprite = value; } }

        /// <summary>
        /// The size of the image's rectangle (in Unity the sizeDelta of its RectTransform; this stand-in has no
        /// RectTransform and keeps it here). 100x100 until set.
        /// </summary>
        public Vector2 sizeDelta { get { return _sizeDelta; } set { _sizeDelta = value; } }

        /// <summary>Makes the rectangle the size of the sprite's rect (nothing without a sprite).</summary>
        public void SetNativeSize()
        {
            if (_sprite == null) return;
            _sizeDelta = new Vector2(_sprite.rect.width, _sprite.rect.height);
        }
    }
}
