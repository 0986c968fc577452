using Belmera.Common.Triggers;

namespace Belmera.Game.Bonuses
{
    /// <summary>
    /// Class responsible for handling bonus events.
    /// </summary>
    public class BonusTriggerHandler :
        TriggerHandler<BonusEvent, BonusEventType, Bonus>
    {
        /// <summary>
        /// BonusTriggerHandler constructor.
        /// </summary>
        /// <param name="neededCount">
        /// Number of times that event should be done.
        /// </param>
        /// <param name="eventType">
        /// Event type that should be done.
        /// </param>
        /// <param name="trigger">
        /// Trigger that this handler is handling for.
        /// </param>
        public BonusTriggerHandler(
            int neededCount,
            BonusEventType eventType,
            Trigger<BonusEvent, BonusEventType, Bonus> trigger)
            : base(neededCount, eventType, trigger)
        {
        }
    }
}
