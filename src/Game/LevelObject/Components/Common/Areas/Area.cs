/*
 * A circular area given by a center relative to the owning component's transform and a radius,
 * both read-only.
 */
using Belmera.Utils;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Common.Areas {
	[System.Serializable]
	public class Area {
		[SerializeField] [DraggablePoint(true, 0.1f)] private Vector3 _areaCenter;
		[SerializeField] [Radius(nameof(_areaCenter))] private float _areaRadius;
		
		public Vector3 AreaCenter => _areaCenter;

		public float AreaRadius => _areaRadius;
	}
}
