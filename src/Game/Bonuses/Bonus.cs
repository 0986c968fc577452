using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.Bonuses
{
    /// <summary>
    /// Base class for bonus implementation.
    /// Used to create concrete bonuses.
    /// </summary>
    public abstract class Bonus : ScriptableObject
    {
        /// <summary>
        /// Bonus type.
        /// </summary>
        [SerializeField]
        private BonusType _type;

        /// <summary>
        /// Bonus duration in seconds.
        /// 0 if has no end.
        /// </summary>
        [SerializeField]
        private float _duration;

        /// <summary>
        /// Costs that should be paid before appliance.
        /// </summary>
        [SerializeField]
        private List<TaskCost> _costs;

        /// <summary>
        /// Level deactivation coroutine reference.
        /// </summary>
        private Coroutine _bonusCoroutine;

        /// <summary>
        /// Bonus duration.
        /// </summary>
        public float Duration
        {
            get { return _duration; }
        }

        /// <summary>
        /// Bonus type.
        /// </summary>
        public BonusType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// Starts bonus behaviour.
        /// </summary>
        public void Activate()
        {
            // If any cost is unavailable, nothing is charged and the bonus does not activate.
            if (!CostsAvailable())
            {
                return;
            }

            foreach (TaskCost cost in _costs)
            {
                // Worker costs only need to be available and are not subtracted from the level.
                if (cost.Resource is WorkerResource)
                {
                    continue;
                }

                // Each cost is charged as a negative change, so a cost of 5 lowers that resource's
                // count by 5.
                Level.Level.Instance
                    .ModifyResourceCount(cost.Resource,
                    -cost.ResourceCount);
            }

            PerformActivation();
            Level.Level.Instance.AddBonus(this);
            EventManager.Instance
                .DispatchEvent(
                    new BonusEvent(BonusEventType.Activated, this));

            // A continuous bonus ends itself after its duration. An endless one stays until
            // Deactivate is called. Any other type throws after the costs have already been
            // charged.
            switch (_type)
            {
                case BonusType.Continuous:
                    // The coroutine runs on the level object, because a ScriptableObject cannot
                    // run coroutines.
                    _bonusCoroutine = Level.Level.Instance
                        .StartCoroutine(DeactivationCoroutine());
                    break;
                case BonusType.Endless:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Stops bonus behaviour.
        /// </summary>
        public void Deactivate()
        {
            PerformDeactivation();

            // Endless bonuses never start a coroutine, so there is nothing to stop for them.
            if (_bonusCoroutine != null)
            {
                Level.Level.Instance.StopCoroutine(_bonusCoroutine);
            }

            Level.Level.Instance.RemoveBonus(this);

            EventManager.Instance
                .DispatchEvent(
                    new BonusEvent(BonusEventType.Deactivated, this));
        }

        public bool CostsAvailable()
        {
            // This is true when the cost list is empty.
            return _costs.All(cost => cost.IsAvailable());
        }

        #region OVERRIDE

        /// <summary>
        /// Concrete starting action.
        /// </summary>
        protected virtual void PerformActivation()
        {
        }

        /// <summary>
        /// Concrete action that stops bonus work.
        /// </summary>
        protected virtual void PerformDeactivation()
        {
        }

        #endregion

        #region PRIVATE

        private IEnumerator DeactivationCoroutine()
        {
            yield return new WaitForSeconds(_duration);
            Deactivate();
        }

        #endregion
    }
}
