/*
 * Sorts level objects into those whose affected point lies inside any of the state's circular
 * areas and those outside, and hands the matching components to subclasses. Activation completion
 * clears both sets and checks every level object. After that, state changes, enables and runner
 * moves recheck just that object, or all objects when this object's own runner moves. Subclasses
 * read the result through AffectedComponents and may react in OnAreasChanged.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Health;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Common.Areas {
	public abstract class AbstractAreaComponent<TComponentState, TAffectedComponent>
		: BaseComponent<TComponentState, AbstractAreaComponentStateType>
		where TComponentState : AbstractAreaComponentState
		where TAffectedComponent : IComponentAffectedByArea, IBaseComponent {
		/// <summary>
		/// Caches each object's component on first lookup; a null result is cached too, so objects
		/// without one are not searched again.
		/// </summary>
		private Dictionary<LevelObject, TAffectedComponent> _componentsByLevelObjects;
		private HashSet<LevelObject> _affectedLevelObjectsInAreas;
		private HashSet<LevelObject> _affectedLevelObjectsOutsideAreas;

		/// <summary>
		/// ObjectsInArea yields inside objects, AllObjectsOutsideArea yields outside ones, and
		/// AllObjects yields both; other state types yield nothing. It is lazy, so each walk reads
		/// the sets as they are at that moment.
		/// </summary>
		protected IEnumerable<TAffectedComponent> AffectedComponents {
			get {
				if (CurrentState.StateType == AbstractAreaComponentStateType.ObjectsInArea
					|| CurrentState.StateType == AbstractAreaComponentStateType.AllObjects) {
					foreach (var affectedLevelObject in _affectedLevelObjectsInAreas) {
						var component = GetAffectedComponentOfLevelObject(affectedLevelObject);
						if (component == null)
							continue;
						yield return component;
					}
				}

				if (CurrentState.StateType == AbstractAreaComponentStateType.AllObjectsOutsideArea
					|| CurrentState.StateType == AbstractAreaComponentStateType.AllObjects) {
					foreach (var affectedLevelObject in _affectedLevelObjectsOutsideAreas) {
						var component = GetAffectedComponentOfLevelObject(affectedLevelObject);
						if (component == null)
							continue;
						yield return component;
					}
				}
			}
		}

		protected override void Awake() {
			base.Awake();

			_componentsByLevelObjects = new Dictionary<LevelObject, TAffectedComponent>();
			_affectedLevelObjectsInAreas = new HashSet<LevelObject>();
			_affectedLevelObjectsOutsideAreas = new HashSet<LevelObject>();
		}

		protected override void ActivateCurrentState() {
			// Objects are rechecked when they enable, their state changes or a runner moves.
			SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
			SceneSingleton<EventManager>.Instance.AddEventListener<RunnerComponentEvent>(OnRunnerEvent);
		}

		protected override void DeactivateCurrentState() {
			SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
			SceneSingleton<EventManager>.Instance?.RemoveEventListener<RunnerComponentEvent>(OnRunnerEvent);
		}

		protected override void OnActivationComplete() {
			_affectedLevelObjectsInAreas.Clear();
			_affectedLevelObjectsOutsideAreas.Clear();
			CheckAllLevelObjects();
		}


		private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent) {
			if (levelObjectEvent.EventSubtype == LevelObjectEventType.StateChanged
				|| levelObjectEvent.EventSubtype == LevelObjectEventType.Enabled) {
				CheckLevelObject(levelObjectEvent.Target);
			}
		}

		private void OnRunnerEvent(RunnerComponentEvent runnerComponentEvent) {
			if (runnerComponentEvent.EventSubtype != RunnerComponentEventType.Moved) {
				return;
			}

			// The areas follow this transform, so this object's own move can change which side
			// every object is on.
			if (runnerComponentEvent.Target.LevelObject == LevelObject) {
				CheckAllLevelObjects();
			} else {
				CheckLevelObject(runnerComponentEvent.Target.LevelObject);
			}
		}

		private TAffectedComponent GetAffectedComponentOfLevelObject(LevelObject levelObject) {
			if (!_componentsByLevelObjects.ContainsKey(levelObject)) {
				_componentsByLevelObjects.Add(levelObject, levelObject.GetComponent<TAffectedComponent>());
			}

			return _componentsByLevelObjects[levelObject];
		}

		private void CheckAllLevelObjects() {
			foreach (var levelObject in SceneSingleton<Level.Level>.Instance.LevelObjects) {
				CheckLevelObject(levelObject);
			}
		}

		private void CheckLevelObject(LevelObject levelObject) {
			var affectedComponent = GetAffectedComponentOfLevelObject(levelObject);

			// A skipped object keeps whatever set membership it had from an earlier check.
			if (affectedComponent == null || !affectedComponent.Active || CurrentState == null)
				return;

			if (!CurrentState.AffectedObjectsTags.HasIntersection(affectedComponent.LevelObject.TagCollection))
				return;

            // Adding to one set and removing from the other keeps each object in at most one of
            // them.
            if (PointIsInAreas(affectedComponent.AffectedPoint)) {
                _affectedLevelObjectsInAreas.Add(levelObject);
                _affectedLevelObjectsOutsideAreas.Remove(levelObject);
            } else {
                _affectedLevelObjectsOutsideAreas.Add(levelObject);
                _affectedLevelObjectsInAreas.Remove(levelObject);
            }

            // Runs after every check, whether membership changed or not, so during a full check it
            // runs once per qualifying object.
            OnAreasChanged();
		}

		protected virtual void OnAreasChanged() {
			
		}
		
		/// <summary>
		/// Centers are local offsets that are rotated and moved by this transform but not scaled,
		/// and the distance test is strict. With position (5,0,0), no rotation, center (1,0,0) and
		/// radius 2, the world center is (6,0,0), so a point at (8,0,0) is 2 away and counts as
		/// outside. With no areas, every point is outside.
		/// </summary>
		private bool PointIsInAreas(Vector3 point) {
			return CurrentState.Areas.Any(area =>
				Vector3.Distance(point, transform.rotation * area.AreaCenter + transform.position)
				< area.AreaRadius);
		}
	}
}
