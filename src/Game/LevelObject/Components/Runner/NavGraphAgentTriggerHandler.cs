/*
 * Trigger handler that counts when a nav graph agent has a path to any of a set of tagged points.
 * The level-object constructor finds the agent on that object and the points by the trigger's tag,
 * so the trigger must be a NavGraphAgentTrigger. Start runs one check at once, and each event
 * passed to OnEvent runs it again; Stop removes the listener.
 */
using System.Linq;
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Game.NavGraph;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Belmera.Game.LevelObject.Components.Runner {
	public class NavGraphAgentTriggerHandler
		: TriggerWithLevelObjectHandler<NavGraphEvent, NavGraphEventType, NavGraph.NavGraph> {
		private NavGraphAgent _navGraphAgent;
		private NavGraphPoint[] _navGraphPoints;

		public NavGraphAgentTriggerHandler(
			int neededCount,
			NavGraphEventType eventType,
			Trigger<NavGraphEvent, NavGraphEventType, NavGraph.NavGraph> trigger)
			: base(neededCount, eventType, trigger) {
			NeededCount = neededCount;
			EventType = eventType;
			Trigger = trigger;
		}

		public NavGraphAgentTriggerHandler(
			int neededCount,
			NavGraphEventType eventType,
			Trigger<NavGraphEvent, NavGraphEventType, NavGraph.NavGraph> trigger,
			LevelObject targetLevelObject)
			: base(neededCount, eventType, trigger, targetLevelObject) {
			NeededCount = neededCount;
			EventType = eventType;
			Trigger = trigger;
			TargetLevelObject = targetLevelObject;
			_navGraphAgent = targetLevelObject.GetComponent<NavGraphAgent>();
			// Tagged objects that lack a NavGraphPoint give null entries, which CheckPath skips.
			_navGraphPoints = GameObject.FindGameObjectsWithTag((trigger as NavGraphAgentTrigger).TargetPointTag)
				.Select(go => go.GetComponent<NavGraphPoint>())
				.ToArray();
		}

		public override void Start() {
			base.Start();
			CheckPath();
		}

		public override void Stop() {
			SceneSingleton<EventManager>.Instance?.RemoveEventListener<NavGraphEvent>(OnEvent);
		}

		protected override void OnEvent(NavGraphEvent triggerEvent) {
			CheckPath();
		}

		private void CheckPath() {
			foreach (var navGraphPoint in _navGraphPoints) {
				if (navGraphPoint == null)
					continue;

				// A cost below float.MaxValue counts as reachable. The loop returns at the first
				// such point, so one check adds at most one to the count.
				if (SceneSingleton<NavGraph.NavGraph>.Instance.GetPath(
					    _navGraphAgent,
					    navGraphPoint.AffectedEdges,
					    null) < float.MaxValue) {
					IncreaseCount();
					return;
				}
			}
		}
	}
}
