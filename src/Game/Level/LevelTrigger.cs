using UnityEngine;
using Belmera.Common.Triggers;

namespace Belmera.Game.Level
{
    /// <summary>
    /// Level trigger that is called when any of level event triggered. 
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/Trigger/Level trigger")]
    public class LevelTrigger : Trigger<LevelEvent, LevelEventType, Level>
    {
        #region Public methods

        /// <summary>
        /// Checks if trigger event fits for handler conditions.
        /// Can be overriden.
        /// </summary>
        /// <param name="triggerEvent">Event data</param>
        /// <param name="triggerHandler">Trigger handler object</param>
        /// <returns>Is event emits handler trigger condition.</returns>
        public override bool EventFitsConditions(LevelEvent triggerEvent, TriggerHandler<LevelEvent, LevelEventType, Level> triggerHandler)
        {
            // Every level event of the configured type fires this trigger; no further condition is
            // applied.
            return true;
        }

        #endregion
    }
}
