using DG.Tweening;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Tween
{
    /// <summary>
    /// Moves the component's object by an offset over a duration.
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/Tween/Move tween", fileName = "MoveTween")]
    public class MoveTween : ScriptableTween {
        [SerializeField] private Vector3 _offset;
        [SerializeField] private float _duration;

        /// <summary>
        /// The end point is taken when the sequence is made, from where the object is then.
        /// </summary>
        public override Sequence GetTweenSequenceFor(TweenComponent tweenComponent) {
            var tweenTransform = tweenComponent.transform;

            return DOTween.Sequence().Append(tweenTransform.DOMove(tweenTransform.position + _offset, _duration));
        }
    }
}
