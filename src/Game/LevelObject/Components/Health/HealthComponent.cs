/*
 * Holds a level object's health, which refills to the state's maximum on each activation and
 * changes through Modify, clamped between zero and that maximum. Every refill or change dispatches
 * a HealthChanged event. In the DamagedByClick state it also listens for mouse-down on its own
 * level object and subtracts the click damage.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Common.Areas;
using Belmera.Game.Level;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Health {
	public class HealthComponent : BaseComponent<HealthComponentState, HealthComponentStateType>,
		IComponentAffectedByArea {
		[SerializeField, ReadOnly] private float _currentHealth;

		public float CurrentHealth => _currentHealth;

		/// <summary>
		/// The point that area components test against their areas: the object's current position.
		/// </summary>
		public Vector3 AffectedPoint => transform.position;

		public float MaximumHealth => CurrentState?.MaximumHealth ?? 0;

		public float ClickDamage => CurrentState?.ClickDamage ?? 0;

		protected override void Awake() {
			base.Awake();
			_currentHealth = 0;
		}

		protected override void ActivateCurrentState() {
			_currentHealth = CurrentState.MaximumHealth;
			SceneSingleton<EventManager>.Instance.DispatchEvent(new HealthComponentEvent(
				HealthComponentEventType.HealthChanged, this));
			if (CurrentState.StateType == HealthComponentStateType.DamagedByClick) {
				SceneSingleton<EventManager>.Instance.AddEventListener<LevelMouseEvent>(OnLevelMouseEvent);
			}
		}

		private void OnLevelMouseEvent(LevelMouseEvent levelMouseEvent) {
			if (levelMouseEvent.Target != LevelObject
				|| levelMouseEvent.EventSubtype != LevelMouseEventType.MouseDown) {
				return;
			}

			Modify(-1 * CurrentState.ClickDamage);
		}

		protected override void OnActivationComplete() {
		}

		protected override void DeactivateCurrentState() {
			if (CurrentState.StateType == HealthComponentStateType.DamagedByClick) {
				SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelMouseEvent>(OnLevelMouseEvent);
			}
		}

		public void Modify(float value) {
			if (CurrentState == null)
				return;

			// With maximum 10 and health 8, Modify(5) gives 10 and Modify(-20) gives 0. The event
			// is sent even if the value did not change, but with no state nothing changes and no
			// event is sent.
			_currentHealth = Mathf.Clamp(_currentHealth + value, 0, CurrentState.MaximumHealth);
			SceneSingleton<EventManager>.Instance.DispatchEvent(new HealthComponentEvent(
				HealthComponentEventType.HealthChanged, this));
		}
	}
}
