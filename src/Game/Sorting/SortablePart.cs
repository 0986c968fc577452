/*
 * Registers a level object with the scene's sorter while it is enabled, and supplies the renderers
 * whose sorting order the sorter rewrites. Awake gathers those renderers once. OnEnable and
 * OnDisable add the part to the sorter and remove it. CompareTo ranks parts by world height so
 * that higher parts come first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Belmera.Game.Sorting
{
    public class SortablePart : MonoBehaviour, System.IComparable<SortablePart>
    {
        [SerializeField] private List<Vector3> _corners;

        public List<Vector3> Corners
        {
            get => _corners;
            // Assignments are ignored in play mode, so the corner list can only be changed outside
            // play.
            set {
                if (!Application.isPlaying)
                {
                    _corners = value;
                }
            }
        }
        public List<Renderer> AffectedRenderers { get; private set; }

        /// <summary>
        /// Corner indices map as 0 left, 1 up, 2 down and 3 right; each is stored in local space
        /// and converted to world space when read.
        /// </summary>
        private Vector3 LeftCorner => transform.TransformPoint(_corners[0]);
        private Vector3 DownCorner => transform.TransformPoint(_corners[2]);
        private Vector3 RightCorner => transform.TransformPoint(_corners[3]);
        private Vector3 UpCorner => transform.TransformPoint(_corners[1]);

        public int CompareTo(SortablePart other)
        {
            if (this == other)
            {
                return 0;
            }

            int modifier = 1;

            // Lower parts rank later: a part at y -1 compared with one at y 2 returns 1, so the
            // sorter places it after the other and gives it higher sorting orders.
            if (transform.position.y < other.transform.position.y)
            {
                return modifier;
            }

            if (transform.position.y > other.transform.position.y)
            {
                return -1 * modifier;
            }

            // Equal heights compare equal, so the order between them follows list position.
            return 0;
        }

        private void Awake()
        {
            AffectedRenderers = new List<Renderer>();
                
            // Inactive children are included; a renderer is kept only if it is on the LevelObjects
            // layer and this is its nearest SortablePart, so nested parts keep their own
            // renderers.
            Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
            foreach (Renderer renderer in renderers)
            {
                if (renderer.sortingLayerName != "LevelObjects")
                {
                    continue;
                }

                SortablePart sortable = renderer.gameObject.GetComponentInParent<SortablePart>();
                if (sortable == this)
                {
                    AffectedRenderers.Add(renderer);
                }
            }
        }

        private void OnEnable()
        {
            Sorter.Instance.AddSortablePart(this);
        }

        private void OnDisable()
        {
            if (Sorter.Instance != null)
            {
                Sorter.Instance.RemoveSortablePart(this);
            }
        }
    }
}
