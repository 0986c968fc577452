// Plain stand-in for the DOTween tween library, so that the game's scripts can run here.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static TweenUpdater _updater;

        public static Sequence Sequence()
        {
            Sequence sequence = new Sequence();
            Add(sequence);
            return sequence;
        }

        /// <summary>
        /// Sets a new tween playing on the updater, made on first use (and again once the
        /// old one has been destroyed, which drops the tweens of the ended session).
        /// </summary>
        internal static void Add(Tween tween)
        {
            if (_updater == null)
            {
                GameObject updaterObject = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(updaterObject);
                _updater = updaterObject.AddComponent<TweenUpdater>();
            }
            _updater.Tweens.Add(tween);
        }
    }

    /// <summary>
    /// Hidden behaviour that advances the playing tweens by Time.deltaTime each frame.
    /// </summary>
    internal class TweenUpdater : MonoBehaviour
    {
        internal readonly List<Tween> Tweens = new List<Tween>();

        private void Update()
        {
            // Tweens made by callbacks during this pass start with the next frame.
            foreach (Tween tween in Tweens.ToArray())
            {
                if (!tween.IsPlaying || tween.IsOwned)
                    continue;
                float deltaTime = Time.deltaTime;
                if (tween.Advance(ref deltaTime))
                    tween.End();
            }
            Tweens.RemoveAll(tween => !tween.IsPlaying || tween.IsOwned);
        }
    }
}
