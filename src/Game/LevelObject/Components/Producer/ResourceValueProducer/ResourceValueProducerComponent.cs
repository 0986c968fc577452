/*
 * Adds a fixed list of resource amounts to the level each time a production cycle completes. The
 * base coroutine drives the timing and keeps cycling unless the state is OneTimeProducing. This
 * class supplies the payout and a Produced event. It also supplies a speed modifier, recomputed on
 * activation and on each matching bonus event from every ResourceValueProducerSpeedBonus that
 * affects this object.
 */
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.Bonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses.Speed;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer
{
    [DisallowMultipleComponent]
    public class ResourceValueProducerComponent : BaseProducerComponent<ResourceValueProducerComponentState>
    {
        /// <summary>
        /// Null when no state is active.
        /// </summary>
        public List<ResourceValue> ResourceValues => CurrentState?.ResourceValues;

        protected override void ActivateCurrentState()
        {
            base.ActivateCurrentState();
            SceneSingleton<EventManager>.Instance.AddEventListener<BonusEvent>(OnBonusEvent);
            RefreshResultSpeedBonus();
        }

        protected override void DeactivateCurrentState()
        {
            base.DeactivateCurrentState();
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<BonusEvent>(OnBonusEvent);
        }

        private void OnBonusEvent(BonusEvent bonusEvent)
        {
            if (!(bonusEvent.Target is ResourceValueProducerSpeedBonus)) return;

            var levelBonus = (ResourceValueProducerSpeedBonus) bonusEvent.Target;
            if (levelBonus == null || !levelBonus.IsLevelObjectAffected(LevelObject))
                return;

            RefreshResultSpeedBonus();
        }

        protected override void RefreshResultSpeedBonus()
        {
            // The result is the product of all affecting bonus modifiers; without a Level instance
            // it stays 1 and the animator is not updated.
            SpeedModifier = 1f;
            if (SceneSingleton<Level.Level>.Instance == null)
                return;

            foreach (var bonus in
                SceneSingleton<Level.Level>.Instance.GetBonuses<ResourceValueProducerSpeedBonus>())
                if (bonus.IsLevelObjectAffected(LevelObject))
                    SpeedModifier *= bonus.SpeedModifier;

            base.RefreshResultSpeedBonus();
        }

        /// <summary>
        /// Resource producers raise no progress events.
        /// </summary>
        protected override void DispatchUpdateEvent()
        {
        }

        protected override void Produce()
        {
            foreach (var resourceValue in CurrentState.ResourceValues)
                SceneSingleton<Level.Level>.Instance.ModifyResourceCount(resourceValue);
            
            // Raised only after every amount has been applied.
            SceneSingleton<EventManager>.Instance.DispatchEvent(new ResourceValueProducerComponentEvent(
                ResourceValueProducerComponentEventType.Produced, this));
        }
    }
}
