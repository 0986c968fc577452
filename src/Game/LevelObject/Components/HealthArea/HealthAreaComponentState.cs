/*
 * Area settings for a health area: the amount added to each affected health per tick, negative to
 * damage, and the seconds between ticks.
 */
using Belmera.Game.Bonuses;
using Belmera.Game.LevelObject.Components.Common.Areas;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.HealthArea {
	[System.Serializable]
	public class HealthAreaComponentState : AbstractAreaComponentState {
		[SerializeField] private float _healthModifier;
		[SerializeField] private float _timeInterval;

		public float HealthModifier => _healthModifier;

		public float TimeInterval => _timeInterval;
	}
}
