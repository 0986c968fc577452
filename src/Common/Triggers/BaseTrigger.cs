using UnityEngine;

namespace Belmera.Common.Triggers
{
    /// <summary>
    /// Trigger asset; each handler it gives counts on its own.
    /// </summary>
    public abstract class BaseTrigger : ScriptableObject
    {
        /// <summary>
        /// Creates a new handler for this trigger.
        /// </summary>
        /// <returns>New trigger handler.</returns>
        public abstract ITriggerHandler GetHandler();
    }
}
