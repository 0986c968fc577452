using UnityEngine;
using Belmera.Common.Triggers;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using Belmera.Utils.Tags;

namespace Belmera.Game.Level
{
    /// <summary>
    /// Level objects count trigger. Counts level object by Tags. 
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/Trigger/Level objects count trigger")]
    public class LevelObjectsCountTrigger : Trigger<LevelObjectEvent, LevelObjectEventType, LevelObject.LevelObject>
    {
        #region Private fields

        /// <summary>
        /// All level objects childs defined with this tag collection will be countend.
        /// </summary>
        [SerializeField]
        private TagCollection _tagCollection;

        /// <summary>
        /// Criteria needed for count.
        /// </summary>
        [SerializeField]
        private Utils.ValueComparer _levelObjectCount;

        #endregion
        #region Public methods

        /// <summary>
        /// Gets handler for that trigger
        /// </summary>
        /// <returns></returns>
        public override ITriggerHandler GetHandler()
        {
            // NeededCount and EventType come from the base trigger; the handler is given this
            // trigger to call back into.
            return new LevelObjectsCountTriggerHandler(NeededCount, EventType, this);
        }

        /// <summary>
        /// Checks whether event satisfies conditions for that trigger type.
        /// </summary>
        /// <param name="triggerEvent">Event data</param>
        /// <param name="triggerHandler">Trigger handler object</param>
        /// <returns></returns>
        public override bool EventFitsConditions(LevelObjectEvent triggerEvent,
            TriggerHandler<LevelObjectEvent, LevelObjectEventType, LevelObject.LevelObject> triggerHandler)
        {
            // Without a current level there is nothing to count, so the trigger never fires.
            if(Level.Instance == null)
            {
                return false;
            }

            // A null event still checks the count, so the condition can be tested with no object
            // event. Otherwise only Disabled or Destroyed events qualify, since only those lower
            // the count of tagged objects.
            return (triggerEvent == null ||
                    triggerEvent.EventSubtype == LevelObjectEventType.Disabled ||
                    triggerEvent.EventSubtype == LevelObjectEventType.Destroyed) &&
                    _levelObjectCount.IsValidValue(Level.Instance.GetLevelObjectsCountByTags(_tagCollection));
        }

        #endregion
    }
}
