/*
 * Base asset type whose subclasses build a DOTween Sequence for a given TweenComponent.
 */
using DG.Tweening;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Tween
{
    public abstract class ScriptableTween : ScriptableObject {
        public abstract Sequence GetTweenSequenceFor(TweenComponent tweenComponent);
    }
}
