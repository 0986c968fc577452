/*
 * Tracks which runners stand on this base by listening to runner events. A runner that goes idle
 * inside one of the base's nav graph point circles is added and UnitArrived is sent; when it
 * starts running it is removed and UnitLeft is sent. Runners that go idle while the base has no
 * state are kept and checked once activation completes. GetUnitsOnBaseCount reports the count,
 * optionally filtered by tags.
 */
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.NavGraph;
using Belmera.Utils.Singleton;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.UnitsBase
{
    [DisallowMultipleComponent]
    public partial class UnitsBaseComponent : BaseComponent<UnitsBaseComponentState, UnitsBaseStateType> {
        /// <summary>
        /// Slack added to each point's radius. With radius 1.5, a runner 1.505 away counts as here,
        /// but one 1.52 away does not.
        /// </summary>
        private const float RadiusTolerance = 0.01f;

        /// <summary>
        /// Runners seen going idle while there was no current state; OnActivationComplete checks
        /// them.
        /// </summary>
        private HashSet<RunnerComponent> _runnersToCheckOnStart;
        private HashSet<RunnerComponent> _runnersOnBase;

        /// <summary>
        /// Null or empty tags count every runner on the base; otherwise only runners whose level
        /// object tags Contain the given collection are counted.
        /// </summary>
        public int GetUnitsOnBaseCount(ITagCollection unitTags) {
            int result = 0;
            if (unitTags == null || unitTags.Count == 0) {
                return _runnersOnBase.Count;
            }

            foreach (var runnerComponent in _runnersOnBase) {
                if (runnerComponent.LevelObject.TagCollection.Contains(unitTags)) {
                    result++;
                }
            }

            return result;
        }

        protected override void Awake() {
            base.Awake();
            _runnersToCheckOnStart = new HashSet<RunnerComponent>();
            _runnersOnBase = new HashSet<RunnerComponent>();
        }

        protected override void ActivateCurrentState() {
            EventManager.Instance.AddEventListener<RunnerComponentEvent>(OnRunnerComponentEvent);
        }

        protected override void OnActivationComplete() {
            foreach (var runnerComponent in _runnersToCheckOnStart) {
                CheckIfRunnerIsHere(runnerComponent);
            }
        }

        protected override void DeactivateCurrentState() {
            EventManager instance = EventManager.Instance;
            // With no EventManager instance there is nothing to unsubscribe from, so the method
            // returns early.
            if (instance == null) {
              return;
            }
            instance.RemoveEventListener<RunnerComponentEvent>(OnRunnerComponentEvent);
        }

        private void OnRunnerComponentEvent(RunnerComponentEvent runnerComponentEvent) {
            if (runnerComponentEvent.EventSubtype == RunnerComponentEventType.StartRunning) {
                // Only runners counted on this base send UnitLeft; other runners that start
                // running are ignored.
                if (!_runnersOnBase.Contains(runnerComponentEvent.Target)) {
                    return;
                }

                _runnersOnBase.Remove(runnerComponentEvent.Target);
                EventManager.Instance.DispatchEvent(new UnitsBaseComponentEvent(UnitsBaseComponentEventType.UnitLeft, this));
            } else if(runnerComponentEvent.EventSubtype == RunnerComponentEventType.Idle) {
                if (CurrentState == null) {
                    _runnersToCheckOnStart.Add(runnerComponentEvent.Target);
                    return;
                }

                CheckIfRunnerIsHere(runnerComponentEvent.Target);
            }
        }

        /// <summary>
        /// A runner is here when its road position lies within the radius of a nav graph point of
        /// the base or its children. Agents stop on the circle itself, so a little is allowed for
        /// rounding.
        /// </summary>
        private void CheckIfRunnerIsHere(RunnerComponent runnerComponent) {
            // Every runner checked here must carry a NavGraphAgent, whose Center offsets the
            // runner's position.
            var agent = runnerComponent.GetComponent<NavGraphAgent>();
            // The Vector2 conversion drops z, so distances are measured in the x-y plane only.
            Vector2 runnerPosition = runnerComponent.transform.position;
            runnerPosition += agent.Center;

            foreach (var navGraphPoint in GetComponentsInChildren<NavGraphPoint>()) {
                Vector2 pointCenter = navGraphPoint.transform.position;
                pointCenter += navGraphPoint.Center;

                // Example: a runner at (2, 0) with agent Center (0, 0.5) sits at (2, 0.5). A point
                // at (0, 0) with Center (0, 0.5) and Radius 2 is 2 away, which is within 2.01, so
                // the runner is here.
                if (Vector2.Distance(runnerPosition, pointCenter) > navGraphPoint.Radius + RadiusTolerance) {
                    continue;
                }

                // A runner already counted here is not announced again.
                if (_runnersOnBase.Add(runnerComponent)) {
                    // The event goes out after the runner is added, so triggers reading
                    // GetUnitsOnBaseCount already count it.
                    EventManager.Instance.DispatchEvent(new UnitsBaseComponentEvent(UnitsBaseComponentEventType.UnitArrived, this));
                }

                // The first point in range settles the check. A runner outside every circle is
                // left as it was, neither added nor removed.
                return;
            }
        }
    }
}
