/*
 * Area component that, every TimeInterval seconds, adds the state's health modifier to each health
 * component that AffectedComponents yields. On each tick it also counts the tick and dispatches a
 * Modified event. Ticks start one interval after activation, with the counter reset to zero, and
 * stop on deactivation.
 */
using System.Collections;
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Common.Areas;
using Belmera.Game.LevelObject.Components.Health;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.HealthArea {
	public class HealthAreaComponent : AbstractAreaComponent<HealthAreaComponentState, HealthComponent> {
		public int ModifyTimesCounter { get; private set; }

		private Coroutine _coroutine;

		protected override void ActivateCurrentState() {
			base.ActivateCurrentState();
			ModifyTimesCounter = 0;
			_coroutine = StartCoroutine(ModifyHealth());
		}

		protected override void DeactivateCurrentState() {
			base.DeactivateCurrentState();
			if (_coroutine != null)
				StopCoroutine(_coroutine);
		}

		private IEnumerator ModifyHealth() {
			// The interval is read once here, so a changed value takes effect only after the next
			// activation.
			var wait = new WaitForSeconds(CurrentState.TimeInterval);
			
			while (true) {
				yield return wait;
				ModifyTimesCounter++;
				foreach (var affectedComponent in AffectedComponents) {
					affectedComponent.Modify(CurrentState.HealthModifier);
				}

				SceneSingleton<EventManager>.Instance.DispatchEvent(
					new HealthAreaComponentEvent(
						HealthAreaComponentEventType.Modified,
						this));
			}
		}
	}
}
