/*
 * Puts all child renderers on one sorting layer at Awake, then every frame sets their sorting
 * order from the world y of a rotated sorting point, so objects lower on screen draw in front.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Utils;
using UnityEngine;

namespace Belmera.Game.Sorting
{
    public class SimpleYSorter : MonoBehaviour
    {
        [SerializeField, SortingLayerSelection] private string _sortingLayer;
        [SerializeField, DraggablePoint(true, .1f)] private Vector3 _sortingPoint;
        [SerializeField] private bool _invertOrder;
        [SerializeField] private List<Renderer> _ignoreRenderers;

        private List<Renderer> _renderers;

        private void Awake()
        {
            // Inactive children are included as well. The list is fixed at Awake, so renderers
            // added later are not sorted.
            _renderers = GetComponentsInChildren<Renderer>(true).ToList();
            SetSortingLayer();
        }

        private void SetSortingLayer()
        {
            foreach (Renderer item in _renderers)
            {
                if (_ignoreRenderers.Contains(item))
                {
                    continue;
                }

                item.sortingLayerName = _sortingLayer;
            }
        }

        private void Update()
        {
            for (int i = 0; i < _renderers.Count; i++)
            {
                Renderer item = _renderers[i];
                if (_ignoreRenderers.Contains(item))
                {
                    continue;
                }
                // Example: a point at y = 1.234 gives round(−123.4) = −123, plus the renderer's
                // list index, or minus it when inverted, so one object's renderers keep a stable
                // order among themselves. Ignored renderers still use up indices, and the scale of
                // the transform is not applied to the point.
                item.sortingOrder = Mathf.RoundToInt(((transform.rotation * _sortingPoint + transform.position).y) * -100) + i * (_invertOrder ? -1 : 1);
            }
        }
    }
}
