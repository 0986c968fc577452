/*
 * Serialized entry pairing a UI element prefab with the position and scale to use for it. The
 * position field carries the DraggablePoint attribute; all three values are read-only through
 * getters.
 */
using Belmera.Utils;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.UIElementsPositions
{
    [System.Serializable]
    public class UIElementPosition {
        [SerializeField] private GameObject _elementPrefab;
        [SerializeField, DraggablePoint] private Vector3 _elementPosition;
        [SerializeField] private Vector3 _elementScale;

        public GameObject ElementPrefab {
            get { return _elementPrefab; }
        }

        public Vector3 ElementPosition {
            get { return _elementPosition; }
        }

        public Vector3 ElementScale {
            get { return _elementScale; }
        }
    }
}
