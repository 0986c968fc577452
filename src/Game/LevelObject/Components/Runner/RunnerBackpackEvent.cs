/*
 * Backpack event of a runner component carrying a resource list; the list reference is stored as
 * given, so later edits to it show through the event.
 */
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.Resources;

namespace Belmera.Game.LevelObject.Components.Runner {
	public class RunnerBackpackEvent : BaseEvent<RunnerBackpackEventType, RunnerComponent> {
		public RunnerBackpackEvent(
			RunnerBackpackEventType eventSubtype,
			RunnerComponent target,
			List<ResourceValue> resources) {
			EventSubtype = eventSubtype;
			Target = target;
			Resources = resources;
		}

		public List<ResourceValue> Resources { get; }
	}
}
