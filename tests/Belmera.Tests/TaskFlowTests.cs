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
        internal static void Click()
        {
            Host.PressMouse(0);
            Host.Frame();
            Host.ReleaseMouse(0);
            Host.Frame();
        }

        [Fact]
        public void Job10_ClickedTaskIsWorkedItsFoodCarriedToTheBaseAndTheSiteRegrows()
        {
            Host.Reset();
            var (bush, _, food) = Example.Program.BuildLevel(1);
            Host.MouseScreenPosition = Camera.main.WorldToScreenPoint(bush.transform.position);
            var queued = new List<TaskInQueue>();
            var moved = new List<float>();
            EventManager.Instance.AddEventListener<TaskInQueueEvent>(e =>
            {
                if (e.EventSubtype == TaskManagerEventType.TaskQueued) queued.Add(e.Target);
            });
            EventManager.Instance.AddEventListener<RunnerBackpackEvent>(e =>
                moved.Add(Game.Level.Level.Instance.GetResourceCount(food)));
            var states = new List<string>();
            EventManager.Instance.AddEventListener<LevelObjectEvent>(e =>
            {
                if (e.Target == bush && e.EventSubtype == LevelObjectEventType.StateChanged) states.Add(bush.CurrentStateName);
            });

            Click();

            Assert.Single(queued);
            Assert.Same(bush, queued[0].Target);
            Assert.True(Host.RunUntil(() => moved.Count > 0, 20));
            Assert.Equal(2f, Game.Level.Level.Instance.GetResourceCount(food));
            Assert.Equal(new[] {"picked", "ripe"}, states);
        }
    }
}
