// Plain stand-in for the Unity engine, so that the game's scripts can run here.
using System.Collections;

namespace UnityEngine
{
    /// <summary>Base of the things a coroutine can yield to wait.</summary>
    public class YieldInstruction
    {
    }

    /// <summary>Waits the given scaled time (Time.time).</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    /// <summary>Waits until the end of the frame, after OnGUI.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>Waits while keepWaiting is true (checked once per frame).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public virtual void Reset() { }
    }

    /// <summary>A running coroutine, as returned by MonoBehaviour.StartCoroutine.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, Child, Custom }

        internal readonly MonoBehaviour _owner;
        internal readonly IEnumerator _routine;
        internal bool _done;
        internal Wait _wait;
        internal int _yieldFrame;
        internal double _resumeTime;
        internal Coroutine _child;                       // waited-on coroutine
        internal Coroutine _nested;                      // started for a yielded IEnumerator: stops with this one
        internal CustomYieldInstruction _custom;
        internal int _resumeStamp;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _routine = routine;
        }
    }
}
