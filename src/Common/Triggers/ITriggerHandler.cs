namespace Belmera.Common.Triggers
{
    /// <summary>
    /// Counts the events of one trigger between Start and Stop.
    /// </summary>
    public interface ITriggerHandler
    {
        /// <summary>
        /// Needed events count.
        /// </summary>
        int NeededCount { get; }

        /// <summary>
        /// Current fired event count.
        /// </summary>
        int CurrentCount { get; }

        /// <summary>
        /// Is conditions for firing trigger are complete or not.
        /// </summary>
        bool IsComplete { get; }

        /// <summary>
        /// Starts to check conditions for final trigger firing.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops to check conditions for final trigger firing.
        /// </summary>
        void Stop();
    }
}
