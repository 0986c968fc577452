/*
 * Plays a DOTween sequence built by the current state's ScriptableTween. Activation builds the
 * sequence, plays it and sends TweenStart; completion sends TweenComplete; deactivation kills it.
 * _tweenSequence is cleared whenever the sequence is killed.
 */
using DG.Tweening;
using Belmera.Common.Events;
using Belmera.Utils.Singleton;

namespace Belmera.Game.LevelObject.Components.Tween
{
    public class TweenComponent : BaseComponent<TweenComponentState, TweenComponentStateType> {
        private DG.Tweening.Sequence _tweenSequence;
        
        protected override void ActivateCurrentState() {
            // If there is no state, no tween asset or a null sequence, nothing plays and no
            // TweenStart is sent.
            _tweenSequence = CurrentState?.ScriptableTween?.GetTweenSequenceFor(this);

            if (_tweenSequence == null) {
                return;
            }
            
            // Adding with += keeps any callbacks the ScriptableTween already set on the sequence.
            _tweenSequence.onComplete += OnTweenComplete;
            _tweenSequence.onKill += OnTweenKill;
            
            _tweenSequence.Play();
            
            EventManager.Instance.DispatchEvent(new TweenComponentEvent(TweenComponentEventType.TweenStart, this));
        }

        private void OnTweenKill() {
            _tweenSequence = null;
        }

        private void OnTweenComplete() {
            EventManager.Instance.DispatchEvent(new TweenComponentEvent(TweenComponentEventType.TweenComplete, this));
        }

        protected override void OnActivationComplete() {
        }

        protected override void DeactivateCurrentState() {
            if (_tweenSequence == null)
                return;
            
            // Passing false stops the sequence where it is without completing it, so TweenComplete
            // is not sent.
            _tweenSequence.Kill(false);
            _tweenSequence = null;
        }
    }
}
