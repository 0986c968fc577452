/*
 * Runs the example level end to end. Clicking a bush queues one task, a runner works it and
 * carries the food to the base, and the bush goes through "picked" and back to "ripe".
 */
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.TaskManagement;
using UnityEngine;
using Xunit;

namespace Belmera.Tests
{
    public class TaskFlowTests
    {
        [Fact]
        public void ClickedTaskIsWorkedItsFoodCarriedToTheBaseAndTheSiteRegrows()
        {
            Host.Reset();
            var (bush, _, food) = Example.Program.BuildLevel(2);
            var queued = new List<TaskInQueue>();
            EventManager.Instance.AddEventListener<TaskInQueueEvent>(e =>
            {
                if (e.EventSubtype == TaskManagerEventType.TaskQueued) queued.Add(e.Target);
            });
            // Records the level's food count at each backpack event, so a non-empty list means a
            // load has been moved.
            var moved = Scene.Listen((RunnerBackpackEvent e) => Game.Level.Level.Instance.GetResourceCount(food));
            var states = new List<string>();
            EventManager.Instance.AddEventListener<LevelObjectEvent>(e =>
            {
                if (e.Target == bush && e.EventSubtype == LevelObjectEventType.StateChanged) states.Add(bush.CurrentStateName);
            });

            // Two clicks before the mouse is released still queue only one task for the bush.
            Scene.Click(bush);
            Scene.Click(bush);
            Host.ReleaseMouse(0);
            Host.Frame();

            Assert.Single(queued);
            Assert.Same(bush, queued[0].Target);
            Assert.True(Host.RunUntil(() => moved.Count > 0, 20));
            Assert.Equal(2f, Game.Level.Level.Instance.GetResourceCount(food));
            // Only the bush's own state changes are recorded: "picked" when it is worked, "ripe"
            // once it regrows.
            Assert.Equal(new[] {"picked", "ripe"}, states);
        }
    }
}
