/*
 * Serialized settings of one health state: the maximum health and the damage taken per click.
 */
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Health {
	[System.Serializable]
	public class HealthComponentState : BaseComponentState<HealthComponentStateType> {
		[SerializeField] private float _maximumHealth;
		[SerializeField] private float _clickDamage;
		
		public float MaximumHealth => _maximumHealth;

		public float ClickDamage => _clickDamage;
	}
}
