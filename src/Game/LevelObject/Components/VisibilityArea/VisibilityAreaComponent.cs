/*
 * Applies its effect to every VisibilityComponent inside its areas by adding itself to each one.
 * It removes itself when a component drops out or when the area deactivates.
 * _lastAffectedComponents remembers which components it was added to, so each update can tell
 * which ones left. Activation and deactivation also send Activate and Diactivate events.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Common.Areas;
using Belmera.Game.LevelObject.Components.Visibility;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.VisibilityArea
{
    public class VisibilityAreaComponent : AbstractAreaComponent<VisibilityAreaComponentState, VisibilityComponent>
    {
        private System.Collections.Generic.HashSet<VisibilityComponent> _lastAffectedComponents;
        
        protected override void Awake()
        {
            base.Awake();
            _lastAffectedComponents = new System.Collections.Generic.HashSet<VisibilityComponent>();
        }

        public VisibilityAreaEffect VisibilityAreaEffect {
            // VisibilityComponent reads this for each area it holds when recomputing visibility.
            get { return CurrentState.VisibilityAreaEffect; }
        }

        public System.Collections.Generic.IEnumerable<Area> areas {
            get { return CurrentState.Areas; }
        }

        protected override void OnActivationComplete() {
            base.OnActivationComplete();
            
            UpdateAffectedObjects();
            
            EventManager.Instance.DispatchEvent(new VisibilityAreComponentEvent(VisibilityAreComponentEventType.Activate, this));
        }

        protected override void DeactivateCurrentState() {
            base.DeactivateCurrentState();
            
            foreach (VisibilityComponent visibilityComponent in _lastAffectedComponents) {
                // Each component recomputes its visibility without this area.
                visibilityComponent.RemoveArea(this);
            }
            
            EventManager instance = EventManager.Instance;
            // When there is no EventManager instance, the removals above still happen and only the
            // event is skipped.
            if (instance == null) {
               return;
            }
            instance.DispatchEvent(new VisibilityAreComponentEvent(VisibilityAreComponentEventType.Diactivate, this));
        }

        protected override void OnAreasChanged()
        {
            base.OnAreasChanged();
            
            UpdateAffectedObjects();
        }

        private void UpdateAffectedObjects()
        {
            // Example: if the last set was {A, B} and the current one is {B, C}, ExceptWith leaves
            // {A}, so only A loses this area.
            _lastAffectedComponents.ExceptWith(AffectedComponents);

            foreach (VisibilityComponent visibilityComponent in _lastAffectedComponents) {
                visibilityComponent.RemoveArea(this);
            }

            _lastAffectedComponents.Clear();
            // The set is then rebuilt as {B, C}. AddArea on B leaves its set unchanged but still
            // recomputes its visibility, while C gains the area.
            _lastAffectedComponents.UnionWith(AffectedComponents);

            foreach (VisibilityComponent visibilityComponent in _lastAffectedComponents) {
                visibilityComponent.AddArea(this);
            }
        }
    }
}
