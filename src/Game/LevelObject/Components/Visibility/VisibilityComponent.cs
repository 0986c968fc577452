/*
 * Decides whether its object is visible from the visibility areas covering it. Areas add and
 * remove themselves, each change recomputes visibility, and a Show or Hide event goes out only
 * when the result flips. Objects start visible, and the area set is emptied when a state
 * activates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Common.Areas;
using Belmera.Game.LevelObject.Components.VisibilityArea;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Visibility
{
    public class VisibilityComponent : BaseComponent<VisibilityComponentState, VisibilityComponentStateType>, IComponentAffectedByArea
    {
        private bool _visible;
        private HashSet<VisibilityAreaComponent> _visibilityAreas;

        public bool Visible {
            get { return _visible; }
        }

        public Vector3 AffectedPoint {
            get { return transform.position; }
        }
        
        protected override void Awake() {
            base.Awake();
            _visibilityAreas = new HashSet<VisibilityAreaComponent>();
            _visible = true;
        }

        protected override void ActivateCurrentState() {
            // Clearing the set does not recompute visibility, so _visible keeps its last value
            // until an area is added or removed.
            _visibilityAreas.Clear(); 
        }

        protected override void OnActivationComplete() {
        }

        protected override void DeactivateCurrentState() {
        }

        public void AddArea(VisibilityAreaComponent visibilityAreaComponent) {
            // The HashSet ignores an area added twice, but visibility is still recomputed.
            _visibilityAreas.Add(visibilityAreaComponent);
            RefreshVisibility();
        }

        public void RemoveArea(VisibilityAreaComponent visibilityAreaComponent) {
            _visibilityAreas.Remove(visibilityAreaComponent);
            RefreshVisibility();
        }

        private void RefreshVisibility() {
            // Without a current state nothing is recomputed and no event is sent.
            if (CurrentState == null) {
                return;
            }
            
            bool shouldBeVisible;
            switch (CurrentState.StateType) {
                case VisibilityComponentStateType.Default:
                    // Example: with no areas the object is visible. With one area whose effect is
                    // not Show it is hidden. Adding a Show area makes it visible again, since any
                    // Show wins.
                    shouldBeVisible = _visibilityAreas.Count == 0 || _visibilityAreas.Any(area => area.VisibilityAreaEffect == VisibilityAreaEffect.Show);
                    break;
                default:
                    // Any other state type makes the refresh throw ArgumentOutOfRangeException.
                    throw new ArgumentOutOfRangeException();
            }

            if (_visible == shouldBeVisible) {
                return;
            }

            _visible = shouldBeVisible;
            EventManager.Instance.DispatchEvent(new VisibilityComponentEvent(_visible ? VisibilityComponentEventType.Show : VisibilityComponentEventType.Hide, this));
        }
    }
}
