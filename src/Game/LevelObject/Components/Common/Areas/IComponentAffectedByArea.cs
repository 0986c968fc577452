using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Common.Areas {
	/// <summary>
	/// Component whose point decides whether an area affects it.
	/// </summary>
	public interface IComponentAffectedByArea {
		Vector3 AffectedPoint { get; }
	}
}
