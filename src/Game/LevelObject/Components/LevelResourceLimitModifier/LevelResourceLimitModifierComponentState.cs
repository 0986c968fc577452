/*
 * Serialized settings of one resource limit modifier state: the resources and amounts added to the
 * level's limits, read-only.
 */
using System.Collections.Generic;
using Belmera.Game.Resources;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.LevelResourceLimitModifier {
	[System.Serializable]
	public class LevelResourceLimitModifierComponentState
		: BaseComponentState<LevelResourceLimitModifierComponentStateType> {
		[SerializeField] private List<ResourceValue> _resourceLimitsModifiers;

		public IEnumerable<ResourceValue> ResourceLimitsModifiers {
			get { return _resourceLimitsModifiers; }
		}
	}
}
