// Plain stand-in for the Unity engine, so that the game's scripts can run here.
using System;

namespace UnityEngine.UI
{
    /// <summary>The sprites a Selectable shows in its states when its transition is SpriteSwap.</summary>
    [Serializable]
    public struct SpriteState
    {
        [SerializeField] Sprite _highlightedSprite;
        [SerializeField] Sprite _pressedSprite;
        [SerializeField] Sprite _disabledSprite;

        public Sprite highlightedSprite { get { return _highlightedSprite; } set { _highlightedSprite = value; } }
        public Sprite pressedSprite { get { return _pressedSprite; } set { _pressedSprite = value; } }
        public Sprite disabledSprite { get { return _disabledSprite; } set { _disabledSprite = value; } }
    }
}
