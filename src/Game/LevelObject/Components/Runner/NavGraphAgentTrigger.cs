/*
 * Trigger asset for path reachability: its handler counts when the agent on a level object can
 * reach a nav graph point whose game object has the configured tag. Both GetHandler overloads
 * build that handler from this trigger's count and event type. The base event check returns false
 * and no level object is given for an event.
 */
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Game.NavGraph;
using Belmera.Utils;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Runner {
	[CreateAssetMenu(menuName = "Belmera/Trigger/Nav Graph Agent Trigger", fileName = "NavGraphAgentTrigger")]
	public class NavGraphAgentTrigger
		: TriggerWithLevelObject<NavGraphEvent, NavGraphEventType, NavGraph.NavGraph> {
		[SerializeField] private string _targetPointTag;

		public string TargetPointTag => _targetPointTag;

		public override ITriggerHandler GetHandler() {
			return new NavGraphAgentTriggerHandler(
				NeededCount,
				EventType,
				this);
		}

		public override ITriggerHandler GetHandler(LevelObject levelObject) {
			return new NavGraphAgentTriggerHandler(
				NeededCount,
				EventType,
				this,
				levelObject);
		}

		public override bool EventFitsConditions(
			NavGraphEvent triggerEvent,
			TriggerHandler<NavGraphEvent, NavGraphEventType, NavGraph.NavGraph> triggerHandler) {
			return false;
		}

		protected override LevelObject GetEventLevelObject(NavGraphEvent triggerEvent) {
			return null;
		}
	}
}
