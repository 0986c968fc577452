using System.Linq;
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.WaypointSeeker
{
    public partial class WaypointSeekerComponent : BaseComponent<WaypointSeekerComponentState, WaypointSeekerComponentStateType>
    {
        /// <summary>
        /// Entering a state does nothing here.
        /// </summary>
        protected override void ActivateCurrentState() {
            
        }

        /// <summary>
        /// Seeks once the state is set up and reports either answer; until a waypoint is found it
        /// seeks again on every level object state change or newly enabled object (which joins the
        /// level only after its first state change), reporting only a find.
        /// </summary>
        protected override void OnActivationComplete() {
            EventManager.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);

            if (!SeekWaypoint()) {
                EventManager.Instance.DispatchEvent(new WaypointSeekerComponentEvent(WaypointSeekerComponentEventType.WaypointNotFound, this));
            }
        }

        protected override void DeactivateCurrentState() {
            EventManager.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        }

        private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent) {
            // A listener removed during a dispatch still hears that event, so a state left in the
            // meantime is checked for.
            if (CurrentState == null || (levelObjectEvent.EventSubtype != LevelObjectEventType.StateChanged
                && levelObjectEvent.EventSubtype != LevelObjectEventType.Enabled)) {
                return;
            }

            SeekWaypoint();
        }

        /// <summary>
        /// Looks for a level object with one of the target tags within the radius of the seeking
        /// point, which is local to this object's rotation and position as area centers are. A find
        /// stops the seeking and sends WaypointFound.
        /// </summary>
        private bool SeekWaypoint() {
            var seekingPoint = transform.rotation * CurrentState.SeekingPoint + transform.position;

            var found = SceneSingleton<Level.Level>.Instance.LevelObjects.Any(levelObject =>
                levelObject.TagCollection.HasIntersection(CurrentState.TargetTags)
                && Vector3.Distance(levelObject.transform.position, seekingPoint) <= CurrentState.SeekingRadius);

            if (!found) {
                return false;
            }

            EventManager.Instance.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            EventManager.Instance.DispatchEvent(new WaypointSeekerComponentEvent(WaypointSeekerComponentEventType.WaypointFound, this));

            return true;
        }
    }
}
