/*
 * Keeps a registry of sortable parts and, in play mode, rewrites their renderers' sorting orders
 * every tenth of a second. Parts add and remove themselves through the two registry methods. A
 * coroutine started in Init calls RefreshSorting in a loop until OnDestroy stops it.
 */
using System.Collections;
using System.Collections.Generic;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.Sorting
{
    public class Sorter : SceneSingleton<Sorter>
    {
        private Coroutine _updateCoroutine;
        private List<SortablePart> _sortableParts;

        protected override void Init()
        {
            // The list is created before the play-mode check so registration also works in edit
            // mode, where no coroutine starts.
            _sortableParts = new List<SortablePart>();

            if (!Application.isPlaying)
            {
                return;
            }

            _updateCoroutine = StartCoroutine(SortLevelObjects());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (_updateCoroutine != null)
            {
                StopCoroutine(_updateCoroutine);
            }
        }

        public void AddSortablePart(SortablePart sortablePart)
        {
            // Duplicate registrations are ignored, so a part appears at most once.
            if (!_sortableParts.Contains(sortablePart))
            {
                _sortableParts.Add(sortablePart);
            }
        }

        public void RemoveSortablePart(SortablePart sortablePart)
        {
            if (_sortableParts.Contains(sortablePart))
            {
                _sortableParts.Remove(sortablePart);
            }
        }
        
        private IEnumerator SortLevelObjects()
        {
            WaitForSeconds wait = new WaitForSeconds(0.1f);

            while (true)
            {
                RefreshSorting();
                yield return wait;
            }
        }

        private void RefreshSorting()
        {
            // Works on a copy so each picked part can be removed without touching the registry.
            List<SortablePart> sortableParts = new List<SortablePart>(_sortableParts);

            int index = 0;
            while (sortableParts.Count > 0)
            {
                SortablePart firstSortablePart = sortableParts[0];

                // Picks the minimum again on each pass. Only a strictly smaller part replaces the
                // pick, so ties keep the earlier list entry, and a full refresh costs n squared
                // comparisons.
                foreach (SortablePart sortablePart in sortableParts)
                {
                    if (sortablePart.CompareTo(firstSortablePart) < 0)
                    {
                        firstSortablePart = sortablePart;
                    }
                }

                // Inactive parts are dropped without using up indices. Active parts number their
                // renderers one after another: with parts at y 2 and y -1 holding two renderers
                // each, the higher part gets orders 0 and 1 and the lower gets 2 and 3, so the
                // lower part draws in front.
                if (firstSortablePart.isActiveAndEnabled)
                {
                    foreach (Renderer renderer in firstSortablePart.AffectedRenderers)
                    {
                        renderer.sortingOrder = index;
                        index++;
                    }   
                }

                sortableParts.Remove(firstSortablePart);
            }
        }
    }
}
