using System;
using System.Collections;
using Belmera.Common.AnimationBehaviours;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Utils.Cache;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer
{
    /// <summary>
    /// Shared timer for producer components: a coroutine fills Progress from 0 to 1 over the
    /// state's Time seconds, scaled by SpeedModifier, then calls Produce.
    /// </summary>
    public abstract class BaseProducerComponent<T> : BaseComponent<T, BaseProducerComponentStateType>
        where T : BaseProducerComponentState
    {
        [SerializeField, AnimatorParameterSelector] private string _animatorProgressParameter;
        [SerializeField, AnimatorParameterSelector] private string _animatorSpeedBonusParameter;

        /// <summary>
        /// Normalised 0..1 fill of the current cycle; reset to 0 on start, after each Produce and
        /// on deactivation.
        /// </summary>
        public float Progress => _progress;

        private Animator _animator;

        private float _speedModifier;

        private Coroutine _producingCoroutine;

        private float _progress;
        private float _lastStepTime;

        protected float SpeedModifier
        {
            get => _speedModifier;
            set => _speedModifier = value;
        }

        protected abstract void Produce();

        protected abstract void DispatchUpdateEvent();

        protected override void Awake()
        {
            base.Awake();
            _animator = LevelObject.GetComponent<Animator>();
        }

        /// <summary>
        /// Production starts at once; if the level has not started yet it is restarted from zero on
        /// LevelStarted, so anything made before then is discarded.
        /// </summary>
        protected override void ActivateCurrentState()
        {
            StartProducing();

            // Once the level is running no LevelStarted will arrive, so listening would only cause a
            // later restart.
            if (SceneSingleton<Level.Level>.Instance != null && SceneSingleton<Level.Level>.Instance.Started)
                return;
            SceneSingleton<EventManager>.Instance?.AddEventListener<LevelEvent>(OnLevelEvent);
        }

        private void OnLevelEvent(LevelEvent levelEvent)
        {
            if (levelEvent.EventSubtype != LevelEventType.LevelStarted) return;
            StartProducing();
        }

        protected override void OnActivationComplete()
        {
        }

        /// <summary>
        /// The listener is removed before stopping so a late LevelStarted cannot restart a
        /// deactivated producer.
        /// </summary>
        protected override void DeactivateCurrentState()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelEvent>(OnLevelEvent);

            StopProducing();

            _progress = 0f;
            UpdateAnimatorProgressParameter();
        }

        /// <summary>
        /// Subclasses set SpeedModifier first and then call this to push it to the animator.
        /// </summary>
        protected virtual void RefreshResultSpeedBonus()
        {
            if (!string.IsNullOrEmpty(_animatorSpeedBonusParameter))
                LevelObject.GetComponent<Animator>().SetFloat(
                    AnimatorStringsHashesCache.GetStringHash(_animatorSpeedBonusParameter), _speedModifier);
        }

        /// <summary>
        /// Stopping first keeps at most one Producing coroutine per component; a second one would
        /// double the fill rate.
        /// </summary>
        protected virtual void StartProducing()
        {
            StopProducing();
            _progress = 0f;
            _producingCoroutine = StartCoroutine(Producing());
        }

        protected void StopProducing()
        {
            if (_producingCoroutine == null) return;
            StopCoroutine(_producingCoroutine);
            _producingCoroutine = null;
        }

        /// <summary>
        /// Ticks every 0.1 s and uses real elapsed time, so frame hitches do not slow production.
        /// </summary>
        private IEnumerator Producing()
        {
            var waitForTime = new WaitForSeconds(0.1f);
            _lastStepTime = Time.time;

            while (true)
            {
                yield return waitForTime;

                var lastTime = Time.time - _lastStepTime;
                _lastStepTime = Time.time;

                // With no state the clock still advances, so the gap is not added all at once when
                // a state appears.
                if (CurrentState == null) continue;

                // Time scale speeds production up but never slows it below real time: the scaled
                // step is turned back into real time below a scale of 1. Example: Time 5, modifier
                // 2, step 0.1 s at scale 1 gives 0.1 / 5 * 2 = 0.04 per tick, so about 2.5 s per
                // cycle.
                _progress += lastTime / (Time.timeScale > 0f && Time.timeScale < 1f ? Time.timeScale : 1f) / CurrentState.Time *
                             SpeedModifier;
                DispatchUpdateEvent();

                // Overshoot past 1 is dropped, not carried into the next cycle.
                if (_progress >= 1f)
                {
                    Produce();
                    _progress = 0f;
                    // Produce may change or clear the state, so it is checked again here.
                    if (CurrentState == null || CurrentState.StateType == BaseProducerComponentStateType.OneTimeProducing)
                        yield break;
                }

                UpdateAnimatorProgressParameter();
            }
        }

        private void UpdateAnimatorProgressParameter()
        {
            if (_animator != null && !string.IsNullOrEmpty(_animatorProgressParameter))
                _animator.SetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorProgressParameter), _progress);
        }
    }
}
