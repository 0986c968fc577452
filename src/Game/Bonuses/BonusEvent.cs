using Belmera.Common.Events;

namespace Belmera.Game.Bonuses
{
    /// <summary>
    /// Class that represents an event for bonuses.
    /// </summary>
    public class BonusEvent : BaseEvent<BonusEventType, Bonus>
    {
        /// <summary>
        /// BonusEvent constructor.
        /// </summary>
        /// <param name="eventSubtype">Event type.</param>
        /// <param name="target">Bonus that fire the event.</param>
        public BonusEvent(
            BonusEventType eventSubtype,
            Bonus target)
        {
            // The bonus is stored as the target so that triggers can filter events by which bonus
            // raised them.
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
