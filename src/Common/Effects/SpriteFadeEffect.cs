/*
 * Crossfades a sprite whenever its SpriteRenderer is given a new sprite. Awake creates a hidden
 * child renderer with the same sorting. A coroutine started on enable checks at the end of each
 * frame whether the sprite differs from the last one seen. If it does, the old sprite is shown on
 * the child and the new one fades in over about a second, by time.
 */
using System.Collections;
using UnityEngine;

namespace Belmera.Common.Effects
{
    public class SpriteFadeEffect : MonoBehaviour
    {
        private SpriteRenderer _originalRenderer;

        /// <summary>
        /// Child overlay that shows the previous sprite while it fades out.
        /// </summary>
        private SpriteRenderer _effectRenderer;

        /// <summary>
        /// Last sprite seen on the original renderer; a sprite change is detected when the
        /// renderer's sprite differs from this one.
        /// </summary>
        private Sprite _targetSprite;

        /// <summary>
        /// Fade position from 0 to 1; at 1 no fade is running and the colours are left alone.
        /// </summary>
        private float _transitionProgress;

        private Animator _animator;

        private Coroutine _effectCoroutine;

        private void Awake()
        {
            _animator = GetComponentInParent<Animator>();

            _originalRenderer = GetComponent<SpriteRenderer>();
            _transitionProgress = 1f;

            GameObject effectObject = new GameObject("FadeEffect");
            effectObject.transform.SetParent(transform, false);
            effectObject.transform.position = transform.position;
            // Starts hidden and is shown only while a fade runs.
            effectObject.SetActive(false);

            _effectRenderer = effectObject.AddComponent<SpriteRenderer>();
            _effectRenderer.sortingLayerName = _originalRenderer.sortingLayerName;
            _effectRenderer.sortingOrder = _originalRenderer.sortingOrder;
        }

        private void OnEnable()
        {
            _effectRenderer.gameObject.SetActive(false);
            // Both start as the current sprite, so enabling the component does not start a fade.
            _effectRenderer.sprite = _originalRenderer.sprite;
            _targetSprite = _originalRenderer.sprite;

            _effectCoroutine = StartCoroutine(UpdateEffect());
        }

        private void OnDisable()
        {
            StopCoroutine(_effectCoroutine);

            // Restores full opacity and ends the fade, so disabling mid-fade does not leave the
            // sprite partly transparent.
            _originalRenderer.color = Color.white;
            _transitionProgress = 1f;
            _effectRenderer.gameObject.SetActive(false);
        }

        private IEnumerator UpdateEffect()
        {
            WaitForEndOfFrame wait = new WaitForEndOfFrame();
            while (true)
            {
                yield return wait;

                bool spriteChanged = false;
                if (_targetSprite != _originalRenderer.sprite)
                {
                    // If the sprite changes again mid-fade, the overlay jumps to the last sprite
                    // and the fade restarts from 0, so no more than two sprites blend.
                    _effectRenderer.sprite = _targetSprite;
                    _targetSprite = _originalRenderer.sprite;
                    _effectRenderer.gameObject.SetActive(true);
                    _transitionProgress = 0f;
                    spriteChanged = true;
                }

                if (_transitionProgress >= 1f) continue;

                // A one-second crossfade: the first frame after a change shows the old sprite.
                if (!spriteChanged)
                {
                    _transitionProgress = Mathf.Min(1f, _transitionProgress + Time.deltaTime);
                }

                // Copied again each frame in case the original's order changes during the fade.
                _effectRenderer.sortingOrder = _originalRenderer.sortingOrder;

                Color newColor = _originalRenderer.color;
                // Only alpha is set, so the tint is kept; half a second in, the new and old
                // sprites are both at 0.5.
                newColor.a = _transitionProgress;
                _originalRenderer.color = newColor;

                newColor = _effectRenderer.color;
                newColor.a = 1f - _transitionProgress;
                _effectRenderer.color = newColor;

                if (spriteChanged) continue;

                if (_transitionProgress >= 1f)
                {
                    _effectRenderer.gameObject.SetActive(false);
                }
            }
        }
    }
}
