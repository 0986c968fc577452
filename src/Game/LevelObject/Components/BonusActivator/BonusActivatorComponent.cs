using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Game.Bonuses;
using Belmera.Game.Level;
using Belmera.Game.LevelObject.Components.Health;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.BonusActivator {
	/// <summary>
	/// Activates the bonuses listed in the current state and tracks which of them are still active,
	/// so triggers can compare that count.
	/// </summary>
	public class BonusActivatorComponent : BaseComponent<BonusActivatorComponentState, BonusActivatorComponentStateType> {
		public HashSet<Bonus> ActiveBonuses { get; private set; }

		protected override void Awake() {
			base.Awake();

			ActiveBonuses = new HashSet<Bonus>();
		}

		protected override void ActivateCurrentState() {
		}

		/// <summary>
		/// Bonuses are activated only after activation completes; the listener is added last, so
		/// deactivations before then are not seen.
		/// </summary>
		protected override void OnActivationComplete() {
			foreach (var bonus in CurrentState.Bonuses) {
				// Activate refuses a bonus whose costs are not available, so it is not active.
				if (!bonus.CostsAvailable())
					continue;

				bonus.Activate();
				ActiveBonuses.Add(bonus);
			}

			SceneSingleton<EventManager>.Instance.DispatchEvent(
				new BonusActivatorComponentEvent(
					BonusActivatorComponentEventType.BonusActivated, this));

			SceneSingleton<EventManager>.Instance.AddEventListener<BonusEvent>(OnBonusEvent);
		}

		protected override void DeactivateCurrentState() {
			SceneSingleton<EventManager>.Instance?.RemoveEventListener<BonusEvent>(OnBonusEvent);

			// Only the DeactivateWithComponent state turns its bonuses off; other states leave
			// them running, and ActiveBonuses keeps them.
			if (CurrentState.StateType != BonusActivatorComponentStateType.DeactivateWithComponent)
				return;

			foreach (var bonus in ActiveBonuses) {
				bonus.Deactivate();
			}

			ActiveBonuses.Clear();

			SceneSingleton<EventManager>.Instance?.DispatchEvent(
				new BonusActivatorComponentEvent(
					BonusActivatorComponentEventType.BonusDeactivated, this));
		}

		/// <summary>
		/// Drops a bonus from the active set when it reports its own deactivation, keeping
		/// ActiveBonuses.Count in step with the bonuses.
		/// </summary>
		private void OnBonusEvent(BonusEvent bonusEvent) {
			if (CurrentState != null
				&& ActiveBonuses.Contains(bonusEvent.Target)
				&& bonusEvent.EventSubtype == BonusEventType.Deactivated) {
				ActiveBonuses.Remove(bonusEvent.Target);
			}
		}
	}
}
