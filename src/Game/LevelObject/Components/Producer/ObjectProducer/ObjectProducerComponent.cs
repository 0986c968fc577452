/*
 * Spawns a configured set of prefabs each time a production cycle completes, and tracks them so
 * the next cycle can wait for them. Activation starts the timed cycle in the base class,
 * subscribes to bonus and level object events, finds a spawn point and a base point by tag, and
 * computes the speed modifier. Produce places the objects at the spawn point, or cycles through
 * Positions, and then stops the cycle. The cycle restarts at once for
 * ContinuousProducingWithoutWaitGathering. For other state types except OneTimeProducing,
 * OnLevelObjectEvent restarts it once every tracked object has been disabled.
 */
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.Bonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses.Speed;
using Belmera.Game.Level;
using Belmera.Game.NavGraph;
using Belmera.Utils.Singleton;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer
{
    [DisallowMultipleComponent]
    public class ObjectProducerComponent : BaseProducerComponent<ObjectProducerComponentState>
    {
        /// <summary>
        /// Returns null when no state is active.
        /// </summary>
        public IEnumerable<ProducedObjectDescription> ObjectsToBeProduced()
        {
            return CurrentState?.Objects;
        }

        /// <summary>
        /// Holds the objects spawned by the current cycle that have not yet reported Disabled; when
        /// it empties, production may restart.
        /// </summary>
        private HashSet<GameObject> _producedObjects;
        private NavGraphPoint _basePosition;
        private NavGraphPoint _outPosition;

        protected override void Awake()
        {
            base.Awake();
            _producedObjects = new HashSet<GameObject>();
            _outPosition = null;
        }

        protected override void ActivateCurrentState()
        {
            base.ActivateCurrentState();
            // These listeners are added after base activation, so the StartProduce event raised by
            // StartProducing has already gone out.
            SceneSingleton<EventManager>.Instance.AddEventListener<BonusEvent>(OnBonusEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            // Clearing here drops objects from an earlier state, so their later Disabled events no
            // longer count toward a restart.
            _producedObjects.Clear();

            // The nearest tagged object becomes the spawn point; if the nearest has no
            // NavGraphPoint, or the state names no tag, _outPosition ends up null and the
            // Positions list is used. Both points are looked up again for each state.
            _outPosition = null;
            _basePosition = null;
            if (!string.IsNullOrEmpty(CurrentState.NearestPointTag))
            {
                var allObjects = GameObject.FindGameObjectsWithTag(CurrentState.NearestPointTag);
                var minDistance = float.MaxValue;
                foreach (var gameObject in allObjects)
                {
                    var distance = Vector3.Distance(gameObject.transform.position, transform.position);
                    if (distance >= minDistance) continue;
                    minDistance = distance;
                    _outPosition = gameObject.GetComponent<NavGraphPoint>();
                }
            }

            // The base point is the first returned tagged object that has a NavGraphPoint; Produce
            // uses it only for the reachability check.
            if (!string.IsNullOrEmpty(CurrentState.BasePointTag))
                foreach (var gameObject in GameObject.FindGameObjectsWithTag(CurrentState.BasePointTag))
                {
                    _basePosition = gameObject.GetComponent<NavGraphPoint>();
                    if (_basePosition != null) break;
                }
            
            // The coroutine's first 0.1 s wait has not elapsed yet, so the first progress step
            // already uses this modifier.
            RefreshResultSpeedBonus();
        }

        protected override void DeactivateCurrentState()
        {
            // The base call removes the LevelStarted listener, stops the cycle and resets progress
            // to zero.
            base.DeactivateCurrentState();
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<BonusEvent>(OnBonusEvent);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        }

        private void OnBonusEvent(BonusEvent bonusEvent)
        {
            if (!(bonusEvent.Target is ObjectProducerSpeedBonus)) return;

            var levelBonus = (ObjectProducerSpeedBonus) bonusEvent.Target;
            if (levelBonus == null || !levelBonus.IsLevelObjectAffected(LevelObject))
                return;

            // Any matching bonus event causes a full recomputation over all bonuses, not just this
            // one.
            RefreshResultSpeedBonus();
        }

        protected override void RefreshResultSpeedBonus()
        {
            // The modifiers of all affecting bonuses multiply: 1.5 and 2 give 3. Without a Level
            // instance the modifier stays 1 and the animator parameter is left unchanged.
            SpeedModifier = 1f;
            if (SceneSingleton<Level.Level>.Instance == null)
                return;

            foreach (var bonus in SceneSingleton<Level.Level>.Instance.GetBonuses<ObjectProducerSpeedBonus>())
                if (bonus.IsLevelObjectAffected(LevelObject))
                    SpeedModifier *= bonus.SpeedModifier;

            base.RefreshResultSpeedBonus();
        }

        protected override void StartProducing()
        {
            base.StartProducing();
            // Every start announces StartProduce, including restarts from the no-path branch and
            // from OnLevelObjectEvent.
            SceneSingleton<EventManager>.Instance.DispatchEvent(new ObjectProducerEvent(
                ObjectProducerEventType.StartProduce,
                this));
        }

        protected override void Produce()
        {
            var index = 0;

            // A path cost of float.MaxValue means no route from the spawn point to the base; the
            // cycle is then reported as produced but spawns nothing, and starts again. With no
            // base there is nothing to reach.
            if (_outPosition != null && _basePosition != null &&
                SceneSingleton<NavGraph.NavGraph>.Instance.GetPath(_outPosition.AffectedEdges, _basePosition.AffectedEdges) >= float.MaxValue)
            {
                SceneSingleton<EventManager>.Instance.DispatchEvent(new ObjectProducerEvent(
                    ObjectProducerEventType.Produced,
                    this));
                StopProducing();
                // Forgetting earlier objects keeps their Disabled events from triggering a second
                // restart.
                _producedObjects.Clear();
                StartProducing();
                
                return;
            }
            
            // Example with three objects and two Positions: they go to positions 0, 1 and 0. With
            // an out point, all three share that point's position.
            foreach (var producedObjectDescription in CurrentState.Objects)
            {
                var producedObject = Object.Instantiate(producedObjectDescription.ProducedObject, transform.parent);

                // At least one Positions entry is needed whenever no out point was found.
                producedObject.transform.position = _outPosition == null
                    ? CurrentState.Positions[index].position
                    : _outPosition.transform.position;
                _producedObjects.Add(producedObject);

                var producedLevelObject = producedObject.GetComponent<Game.LevelObject.LevelObject>();
                // Only spawned objects that carry a LevelObject are put into the described state.
                if (producedLevelObject != null)
                    producedLevelObject.CurrentStateName = producedObjectDescription.LevelObjectStateName;

                index++;
                if (index >= CurrentState.Positions.Count) index = 0;
            }

            SceneSingleton<EventManager>.Instance.DispatchEvent(new ObjectProducerEvent(
                ObjectProducerEventType.Produced,
                this));
            // Further cycles then come only from the branch below or from OnLevelObjectEvent.
            StopProducing();
            if (CurrentState?.StateType == BaseProducerComponentStateType.ContinuousProducingWithoutWaitGathering)
            {
                _producedObjects.Clear();
                StartProducing();
            }
        }

        /// <summary>
        /// Raised on every 0.1 s tick of the base coroutine so listeners can read Progress.
        /// </summary>
        protected override void DispatchUpdateEvent()
        {
            SceneSingleton<EventManager>.Instance.DispatchEvent(new ObjectProducerEvent(
                ObjectProducerEventType.UpdateProgress,
                this));
        }

        private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
        {
            // Only Disabled events for objects this producer spawned count.
            if (levelObjectEvent.EventSubtype != LevelObjectEventType.Disabled ||
                !_producedObjects.Contains(levelObjectEvent.Target.gameObject))
                return;

            _producedObjects.Remove(levelObjectEvent.Target.gameObject);
            // Example: a cycle spawns three objects; when the third is disabled the set is empty
            // and a new cycle starts, unless the state is OneTimeProducing.
            if (_producedObjects.Count == 0 && CurrentState != null &&
                CurrentState.StateType != BaseProducerComponentStateType.OneTimeProducing)
            {
                StartProducing();
            }
        }
    }
}
