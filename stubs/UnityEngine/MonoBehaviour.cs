// Plain stand-in for the Unity engine, so that the game's scripts can run here.
using System.Collections;

namespace UnityEngine
{
    /// <summary>Base of the game's scripts. The engine messages are found by name (see Host).</summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Host.StopCoroutine(routine);
        }
    }
}
