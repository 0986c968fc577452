using System.Collections.Generic;
using Belmera.Common.Triggers;
using UnityEngine;

namespace Belmera.Game.Bonuses
{
    /// <summary>
    /// Class that handle trigger for bonuses.
    /// </summary>
    [CreateAssetMenu(
        menuName = "Belmera/Trigger/Bonus trigger",
        fileName = "BonusTrigger")]
    public class BonusTrigger :
        Trigger<BonusEvent, BonusEventType, Bonus>
    {
        /// <summary>
        /// Bonuses that should be activated to fire trigger.
        /// </summary>
        [SerializeField]
        private List<Bonus> _possibleBonuses;

        /// <summary>
        /// Current bonus handler for this trigger.
        /// </summary>
        /// <returns>Current bonus trigger handler.</returns>
        public override ITriggerHandler GetHandler()
        {
            // Each call creates a new handler that starts with a count of zero.
            return new BonusTriggerHandler(NeededCount, EventType, this);
        }

        /// <summary>
        /// Can event be handled or not.
        /// </summary>
        /// <param name="triggerEvent">Event that will be checked.</param>
        /// <param name="triggerHandler">
        /// Handler that is checking the event.
        /// </param>
        /// <returns>Is the event passed the conditions.</returns>
        public override bool EventFitsConditions(
            BonusEvent triggerEvent,
            TriggerHandler<BonusEvent, BonusEventType, Bonus> triggerHandler)
        {
            return ContainsBonus(triggerEvent.Target);
        }

        /// <summary>
        /// Checks if bonus is needed by trigger.
        /// </summary>
        /// <param name="bonus">Bonus to check.</param>
        /// <returns>Whether the bonus contains by passed bonuses.</returns>
        public bool ContainsBonus(Bonus bonus)
        {
            // An empty list means every bonus counts toward the trigger.
            return _possibleBonuses.Count == 0 ||
                   _possibleBonuses.Contains(bonus);
        }
    }
}
