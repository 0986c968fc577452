/*
 * Shared serialized settings for area components: the tags an object must share at least one of,
 * and the circular areas, both read-only.
 */
using System.Collections.Generic;
using Belmera.Game.LevelObject.Components.Common.Areas;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Common.Areas {
	public abstract class AbstractAreaComponentState :
		BaseComponentState<AbstractAreaComponentStateType> {
		[SerializeField] private TagCollection _affectedObjectsTags;
		[SerializeField] private List<Area> _areas;

		public TagCollection AffectedObjectsTags => _affectedObjectsTags;

		public IEnumerable<Area> Areas => _areas;
	}
}
