// Plain stand-in for the DOTween tween library, so that the game's scripts can run here.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        /// <summary>
        /// Tweens play from their creation, so this only hands the tween back.
        /// </summary>
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        /// <summary>
        /// Stops the tween and calls onKill; with complete, it first runs to its end
        /// (end values set, onComplete called).
        /// </summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (complete)
                t.Complete();
            else
                t.Kill();
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// Moves the transform from its position when the tween first advances to endValue.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 startValue = default(Vector3);
            Tweener tweener = new Tweener(duration,
                () => startValue = target.position,
                progress => target.position = new Vector3(
                    startValue.x + (endValue.x - startValue.x) * progress,
                    startValue.y + (endValue.y - startValue.y) * progress,
                    startValue.z + (endValue.z - startValue.z) * progress));
            DOTween.Add(tweener);
            return tweener;
        }
    }
}
