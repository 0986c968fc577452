/*
 * Raises or lowers a "_Highlight" float on the sprite's material between 1 and about 1.25.
 * StartEffect and CancelEffect only set a flag. A coroutine, run while the component is enabled,
 * moves the value by 0.02 each frame toward the chosen end, so rising takes about 13 frames and
 * ends near 1.26.
 */
using System.Collections;
using UnityEngine;

namespace Belmera.Common.Effects
{
    public class SpriteHighlightEffect : MonoBehaviour
    {
        private float _currentHighlightRate;
        /// <summary>
        /// Read every frame by the coroutine; turning it off lets the value fall back toward 1.
        /// </summary>
        private bool _isRunning;

        private Material _material;
        private SpriteRenderer _renderer;

        private Coroutine _effectCoroutine;

        public void StartEffect()
        {
            _isRunning = true;
        }

        public void CancelEffect()
        {
            _isRunning = false;
        }

        private void Awake()
        {
            _currentHighlightRate = 1f;
            _renderer = GetComponent<SpriteRenderer>();
            // Reading renderer.material gives this renderer its own material copy, so only this
            // sprite is highlighted.
            _material = _renderer.material;
        }

        private void OnEnable()
        {
            _effectCoroutine = StartCoroutine(UpdateEffect());
        }

        private void OnDisable()
        {
            StopCoroutine(_effectCoroutine);
        }

        private IEnumerator UpdateEffect()
        {
            while (true)
            {
                yield return new WaitForEndOfFrame();

                if (_isRunning && _currentHighlightRate < 1.25f)
                {
                    _currentHighlightRate += 0.02f;
                    _material.SetFloat("_Highlight", _currentHighlightRate);
                }
                else if (!_isRunning && _currentHighlightRate > 1f)
                {
                    _currentHighlightRate -= 0.02f;
                    _material.SetFloat("_Highlight", _currentHighlightRate);
                }
            }
        }
    }
}
