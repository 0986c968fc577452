/*
 * Carries a runner event subtype, such as StartRunning, Moved or CompleteRunning, with the
 * RunnerComponent that raised it.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.Runner
{
    public class RunnerComponentEvent : BaseEvent<RunnerComponentEventType, RunnerComponent>
    {
        public RunnerComponentEvent(RunnerComponentEventType eventSubtype, RunnerComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
