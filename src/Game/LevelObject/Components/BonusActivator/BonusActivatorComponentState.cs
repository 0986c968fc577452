/*
 * Serialized settings of one bonus activator state: the inspector-set list of bonuses the
 * activator tries to turn on, exposed read-only as a sequence.
 */
using System.Collections.Generic;
using Belmera.Game.Bonuses;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.BonusActivator {
	[System.Serializable]
	public class BonusActivatorComponentState : BaseComponentState<BonusActivatorComponentStateType> {
		[SerializeField] private List<Bonus> _bonuses;

		public IEnumerable<Bonus> Bonuses {
			get { return _bonuses; }
		}
	}
}
