/*
 * Runs every cleanup action registered on ClearListeners once, when the object is destroyed, then
 * drops them.
 */
using System;
using UnityEngine;

namespace Belmera.Core.Events
{
    public abstract class EventHandlerBehaviour : MonoBehaviour
    {
        public event Action ClearListeners = () => { };

        protected virtual void OnDestroy()
        {
            ClearListeners();
            ClearListeners = null;
        }
    }
}
