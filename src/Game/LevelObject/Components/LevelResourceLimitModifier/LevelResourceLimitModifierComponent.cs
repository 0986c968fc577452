/*
 * Shifts the level's resource limits by its state's amounts when activated. Only the
 * OnlyWhenActive state takes the amounts back on deactivation; with any other state the change
 * stays.
 */
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.LevelResourceLimitModifier {
	public class LevelResourceLimitModifierComponent
		: BaseComponent<LevelResourceLimitModifierComponentState, LevelResourceLimitModifierComponentStateType> {
		protected override void ActivateCurrentState() {
			foreach (var resourceLimitsModifier in CurrentState.ResourceLimitsModifiers) {
				SceneSingleton<Level.Level>.Instance.ModifyResourceLimit(
					resourceLimitsModifier.Resource,
					(int) resourceLimitsModifier.Count);
			}
		}

		protected override void OnActivationComplete() {
		}

		protected override void DeactivateCurrentState() {
			if (CurrentState.StateType != LevelResourceLimitModifierComponentStateType.OnlyWhenActive)
				return;

			foreach (var resourceLimitsModifier in CurrentState.ResourceLimitsModifiers) {
				SceneSingleton<Level.Level>.Instance.ModifyResourceLimit(
					resourceLimitsModifier.Resource,
					-1 * (int) resourceLimitsModifier.Count);
			}
		}
	}
}
