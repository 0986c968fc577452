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
		/// deactivations before then are not seen. One left on by a state that kept its bonuses is
		/// taken off first, so it is never added twice.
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

			SceneSingleton<EventManager>.Instance.RemoveEventListener<BonusEvent>(OnBonusEvent);
			SceneSingleton<EventManager>.Instance.AddEventListener<BonusEvent>(OnBonusEvent);
		}

		protected override void DeactivateCurrentState() {
			// Only the DeactivateWithComponent state turns its bonuses off; other states leave
			// them running, and ActiveBonuses keeps them and still hears them end.
			if (CurrentState.StateType != BonusActivatorComponentStateType.DeactivateWithComponent)
				return;

			SceneSingleton<EventManager>.Instance?.RemoveEventListener<BonusEvent>(OnBonusEvent);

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
			if (ActiveBonuses.Contains(bonusEvent.Target)
				&& bonusEvent.EventSubtype == BonusEventType.Deactivated) {
				ActiveBonuses.Remove(bonusEvent.Target);
			}
		}

		private void OnDestroy() {
			SceneSingleton<EventManager>.Instance?.RemoveEventListener<BonusEvent>(OnBonusEvent);
		}
	}
}
