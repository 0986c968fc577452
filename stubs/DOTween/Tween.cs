// Plain stand-in for the DOTween tween library, so that the game's scripts can run here.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// A tween plays from its creation, advanced by the hidden updater (or by the sequence
    /// that owns it); at its end it sets its end values, calls onComplete, then onKill.
    /// </summary>
    public abstract class Tween
    {
        public TweenCallback onComplete;
        public TweenCallback onKill;

        internal bool IsPlaying = true;
        internal bool IsOwned;
        private bool _killed;

        /// <summary>
        /// Uses up to deltaTime of the given time; true once the tween has reached its end
        /// (end values set), with the unused time left in deltaTime.
        /// </summary>
        internal abstract bool Advance(ref float deltaTime);

        /// <summary>
        /// Runs the rest of the tween at once (end values set, callbacks called).
        /// </summary>
        internal void Complete()
        {
            if (!IsPlaying)
                return;
            float rest = float.PositiveInfinity;
            Advance(ref rest);
            End();
        }

        internal void End()
        {
            IsPlaying = false;
            onComplete?.Invoke();
            Killed();
        }

        internal void Kill()
        {
            if (!IsPlaying)
                return;
            IsPlaying = false;
            Killed();
        }

        /// <summary>
        /// Calls onKill, once.
        /// </summary>
        internal virtual void Killed()
        {
            if (_killed)
                return;
            _killed = true;
            IsPlaying = false;
            onKill?.Invoke();
        }
    }

    /// <summary>
    /// Moves one value from where it is when it first advances to its end value.
    /// </summary>
    public class Tweener : Tween
    {
        private readonly float _duration;
        private readonly Action _start;
        private readonly Action<float> _apply;
        private float _elapsed;
        private bool _started;

        /// <param name="start">Takes the start value (called on the first advance).</param>
        /// <param name="apply">Sets the value for a progress from 0 to 1.</param>
        internal Tweener(float duration, Action start, Action<float> apply)
        {
            _duration = duration;
            _start = start;
            _apply = apply;
        }

        internal override bool Advance(ref float deltaTime)
        {
            if (!_started)
            {
                _started = true;
                _start();
            }
            if (_elapsed + deltaTime < _duration)
            {
                _elapsed += deltaTime;
                deltaTime = 0f;
                _apply(_elapsed / _duration);
                return false;
            }
            deltaTime -= Math.Max(0f, _duration - _elapsed);
            _elapsed = _duration;
            _apply(1f);
            return true;
        }
    }

    /// <summary>
    /// Runs its parts one after another; the parts are its own and do not advance alone.
    /// </summary>
    public class Sequence : Tween
    {
        private readonly List<Tween> _parts = new List<Tween>();
        private int _current;

        public Sequence Append(Tween t)
        {
            t.IsOwned = true;
            _parts.Add(t);
            return this;
        }

        internal override bool Advance(ref float deltaTime)
        {
            while (_current < _parts.Count)
            {
                Tween part = _parts[_current];
                if (part.IsPlaying)
                {
                    if (!part.Advance(ref deltaTime))
                        return false;
                    part.IsPlaying = false;
                    part.onComplete?.Invoke();
                }
                _current++;
            }
            return true;
        }

        internal override void Killed()
        {
            foreach (Tween part in _parts)
                part.Killed();
            base.Killed();
        }
    }
}
