/*
 * Tests task queuing, worker assignment and work timing by building small scenes with the Scene
 * and Host helpers. Worker, Bush, Task and Bonus wire up workers, a work site and assets, and each
 * test then clicks the bush and checks the task-queue events, level resource counts and event
 * times. Every test calls Host.Reset first so nothing carries over from an earlier test. Listeners
 * are added before the clicks and the first Host.Run, so no event goes unrecorded.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.Bonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses.Speed;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Common.Areas;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.TaskCostModifier;
using Belmera.Game.LevelObject.Components.TaskCostModifierArea;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using UnityEngine;
using Xunit;

namespace Belmera.Tests
{
    public class TaskRuleTests
    {
        /// <summary>
        /// A worker (speed 4) of the resource: "idle" until it gets a task, "toTask" running to it,
        /// "back" to the point tagged "Base" when the task ends, unloading there and idle again.
        /// </summary>
        private static WorkerComponent Worker(string name, float x, WorkerResource resource)
        {
            // Shared by every trigger below, so each transition fires only on events whose target
            // is this unit itself.
            var owner = new object[] {"_targetType", TriggerWithLevelObjectType.TriggerOwner};
            // State indices 0, 1 and 2 are "idle", "toTask" and "back", and the "_states[n]" paths
            // below refer to them by those indices.
            var unit = Scene.Unit(name, x, "", "idle", "toTask", "back");
            // Wires idle to toTask on TaskRecieved, toTask to back on either TaskComplete or
            // TaskCancelled, and back to idle once the runner's CompleteRunning fires.
            Scene.Set(unit,
                "_states[0]._stateTransitions[0]._trigger", Scene.Trigger<WorkerComponentTrigger>(WorkerComponentEventType.TaskRecieved, owner),
                "_states[0]._stateTransitions[0]._states[0]._targetStateName", "toTask",
                "_states[1]._stateTransitions[0]._trigger", Scene.Trigger<WorkerComponentTrigger>(WorkerComponentEventType.TaskComplete, owner),
                "_states[1]._stateTransitions[0]._states[0]._targetStateName", "back",
                "_states[1]._stateTransitions[1]._trigger", Scene.Trigger<WorkerComponentTrigger>(WorkerComponentEventType.TaskCancelled, owner),
                "_states[1]._stateTransitions[1]._states[0]._targetStateName", "back",
                "_states[2]._stateTransitions[0]._trigger", Scene.Trigger<RunnerComponentTrigger>(RunnerComponentEventType.CompleteRunning, owner),
                "_states[2]._stateTransitions[0]._states[0]._targetStateName", "idle");
            // Runner states carry the same names as the unit's states. At speed 4 a worker at x 1
            // needs about 1.75 s to reach the bush's work-point edge at x 8.
            Scene.Add<RunnerComponent>(unit.gameObject, new object[] {"_speedParameters[0]._speed", 4f}
                .Concat(Scene.State(0, "idle", "_stateType", RunnerStateType.Idle))
                .Concat(Scene.State(1, "toTask", "_stateType", RunnerStateType.Task))
                .Concat(Scene.State(2, "back", "_stateType", RunnerStateType.TaggedWaypoint,
                    "_targetWaypointTag", "Base", "_clearBackpackOnArrival", true)).ToArray());
            // The idle entry only sets the resource, while the second entry, named "toTask back",
            // is also marked Busy.
            var worker = Scene.Add<WorkerComponent>(unit.gameObject, Scene.State(0, "idle", "_resource", resource)
                .Concat(Scene.State(1, "toTask back", "_stateType", WorkerComponentStateType.Busy, "_resource", resource)).ToArray());
            // Activated only after every component and field is set.
            unit.gameObject.SetActive(true);
            return worker;
        }

        /// <summary>
        /// A bush tagged "bush" at x 9 (work point at 8.5) whose "ripe" state offers the tasks and whose
        /// work gives each worker 2 of the resource; "picked" when a task on it completes. More level
        /// object fields may follow.
        /// </summary>
        private static WorkComponent Bush(Resource food, Task[] tasks, object[] more, params object[] workFields)
        {
            // State indices 0, 1 and 2 are "ripe", "picked" and "dry". The cancellation test adds
            // a fourth state at index 3.
            var bush = Scene.Unit("Bush", 9, "bush", "ripe", "picked", "dry");
            // Completing any task on the bush moves it from ripe to picked.
            Scene.Set(bush, "_states[0]._tasks", tasks.ToList(),
                "_states[0]._stateTransitions[0]._trigger", Scene.Trigger<TaskTrigger>(TaskManagerEventType.TaskComplete,
                    "_targetType", TriggerWithLevelObjectType.TriggerOwner),
                "_states[0]._stateTransitions[0]._states[0]._targetStateName", "picked");
            // Applied after the defaults, so extra fields can replace the ripe transition, as the
            // cancellation test does. A null value sets nothing.
            Scene.Set(bush, more ?? new object[0]);
            bush.gameObject.AddComponent<PolygonCollider2D>();
            // Both worker slots share this one list, so each worker that works the bush brings in
            // 2 of the resource.
            var gift = new List<ResourceValue> {new ResourceValue {Resource = food, Count = 2}};
            // workFields are appended after the default one-second work time and gifts, so callers
            // can add _stateType and _workersCount.
            var work = Scene.Add<WorkComponent>(bush.gameObject, Scene.State(0, "ripe", new object[]
            {
                "_workTime", 1f, "_resourceValuesForWorkers[0]._resourceValues", gift,
                "_resourceValuesForWorkers[1]._resourceValues", gift
            }.Concat(workFields).ToArray()));
            // The work point sits at 8.5 with radius 0.5, so workers coming from the left reach
            // its edge at about x 8.
            var workPoint = Scene.Object("WorkPoint", 8.5f);
            workPoint.transform.SetParent(bush.transform, true);
            Scene.Add<NavGraphPoint>(workPoint, "_radius", 0.5f);
            workPoint.SetActive(true);
            bush.gameObject.SetActive(true);
            return work;
        }

        /// <summary>
        /// Costs come in resource/count pairs. For example, ("Gather", gold, 5, hand, 1) fills
        /// _taskCostsNew[0] with gold 5 and _taskCostsNew[1] with hand 1. An odd-length list would
        /// index past the end on its last pair.
        /// </summary>
        private static Task Task(string name, params object[] costs)
        {
            var task = Scene.Asset<Task>(name);
            for (var i = 0; i < costs.Length; i += 2)
                Scene.Set(task, $"_taskCostsNew[{i / 2}]._resource", costs[i], $"_taskCostsNew[{i / 2}]._resourceCount", costs[i + 1]);
            return task;
        }

        /// <summary>
        /// Records each task-queue event as "TaskName Subtype", in the order the events fire.
        /// </summary>
        private static List<string> TaskEvents() => Scene.Listen((TaskInQueueEvent e) => e.Target.Task.name + " " + e.EventSubtype);

        [Fact]
        public void Task_FirstAllowedAffordableTaskIsChargedItsCostsReducedByBonusesPlusAreaCosts()
        {
            Host.Reset();
            var gold = Scene.Asset<Resource>("Gold");
            var wood = Scene.Asset<Resource>("Wood");
            var hand = Scene.Asset<WorkerResource>("Hand");
            var banned = Task("Banned");
            var pricey = Task("Pricey", gold, 100);
            var gather = Task("Gather", gold, 5, hand, 1);
            // Banned is in the level's restricted tasks, and Pricey's 100 gold is more than the 10
            // held, so Gather is the only task that can be chosen.
            var level = Scene.Level(new[] {Scene.Value(gold, 10), Scene.Value(wood, 3), Scene.Value(hand, 0)},
                "_restrictedTasks", new List<Task> {banned});
            RoadTests.Triangle();
            Worker("Worker", 1, hand);
            var bush = Bush(gold, new[] {banned, pricey, gather}, null);
            Scene.Add<TaskCostModifierComponent>(bush.gameObject, Scene.State(0, "ripe"));
            // The market at x 8 has radius 2, so it covers the bush at x 9. It affects only
            // objects tagged "bush" and adds a cost of 3 wood.
            var area = Scene.Unit("Market", 8, "", "on");
            Scene.Add<TaskCostModifierAreaComponent>(area.gameObject, Scene.State(0, "on",
                "_stateType", AbstractAreaComponentStateType.ObjectsInArea, "_affectedObjectsTags._tags", new List<string> {"bush"},
                "_areas[0]._areaRadius", 2f, "_additionalCosts[0]._resource", wood, "_additionalCosts[0]._resourceCount", 3));
            area.gameObject.SetActive(true);
            // The endless 0.5 discount applies only to Gather.
            Scene.Asset<TaskCostReduceBonus>("Discount", "_type", BonusType.Endless, "_costModifier", 0.5f,
                "_affectedTasks", new List<Task> {gather}).Activate();
            var events = TaskEvents();
            Host.Run(0.1f);

            Scene.Click(bush);
            // The second click queues nothing more, so the assert below expects exactly one event.
            Scene.Click(bush);
            Assert.Equal(new[] {"Gather TaskQueued"}, events);
            // According to the asserts, the reduced costs come out as whole numbers: the 5 gold is
            // charged as 2 (10 to 8), and the area's 3 wood is also charged as 2 (3 to 1).
            Assert.Equal(8f, level.GetResourceCount(gold));
            Assert.Equal(1f, level.GetResourceCount(wood));
            // The hand count rises by Gather's hand cost instead of falling.
            Assert.Equal(1f, level.GetResourceCount(hand));
        }

        [Fact]
        public void Task_GoesToTheNearestFreeWorkerThatCanActAsTheSlotResource()
        {
            Host.Reset();
            var food = Scene.Asset<Resource>("Food");
            var hand = Scene.Asset<WorkerResource>("Hand");
            var farmer = Scene.Asset<WorkerResource>("Farmer");
            // Hunter may fill a Hand slot, while Farmer may not.
            var hunter = Scene.Asset<WorkerResource>("Hunter", "_alsoCanActAs", new List<WorkerResource> {hand});
            var level = Scene.Level(new[] {Scene.Value(food, 0), Scene.Value(hand, 0), Scene.Value(farmer, 0), Scene.Value(hunter, 0)});
            RoadTests.Triangle();
            var received = new List<string>();
            // Collects the names of the workers that receive a task.
            EventManager.Instance.AddEventListener<WorkerComponentEvent>(e =>
            {
                if (e.EventSubtype == WorkerComponentEventType.TaskRecieved) received.Add(e.Target.name);
            });
            // Farmer is nearest to the bush at x 7 but cannot act as Hand. Hunter at x 5 is nearer
            // than Hand at x 1, so Hunter should be the one picked.
            Worker("Farmer", 7, farmer);
            Worker("Hunter", 5, hunter);
            Worker("Hand", 1, hand);
            var bush = Bush(food, new[] {Task("Gather", hand, 1)}, null, "_stateType", WorkStateType.WorkStartsWithOneWorker);
            Host.Run(0.1f);

            Scene.Click(bush);
            Assert.Equal(new[] {"Hunter"}, received);
            Assert.Equal(2f, level.GetResourceCount(hand));
        }

        /// <summary>An endless bonus for level objects with the tag (or none) in the given state.</summary>
        internal static T Bonus<T>(string tag, string state, params object[] fields) where T : Bonus
        {
            // The tagged prefab, or an untagged one when tag is null, is the object the bonus
            // matches. The bonus also applies only in the single named state.
            var prefab = Host.CreatePrefab("Like");
            Scene.Add<LevelObject>(prefab, "_tagCollection._tags", tag == null ? new List<string>() : new List<string> {tag});
            return Scene.Asset<T>(typeof(T).Name, new object[] {"_type", BonusType.Endless,
                "_affectedLevelObjects[0]._targetGameObject", prefab,
                "_affectedLevelObjects[0]._levelObjectStatesList._levelObjectStateNames", new List<string> {state}}.Concat(fields).ToArray());
        }

        /// <summary>
        /// Two workers, Near (at the work point after about 0.5 s) and Far (about 1.75 s), take a
        /// two-worker task of one second's work; bonuses: workers x2, the site's work x2, resources x1.5.
        /// </summary>
        [Theory]
        [InlineData(WorkStateType.WorkStartsWithOneWorker, 0, false, 0.63f, 2.43f, 4f)]
        [InlineData(WorkStateType.WorkStartsWithAllWorkers, 0, false, 1.88f, 2.98f, 4f)]
        [InlineData(WorkStateType.WorkStartsWithSpecificWorkersCount, 1, false, 0.63f, 1.73f, 2f)]
        [InlineData(WorkStateType.WorkStartsWithoutWorkers, 0, false, -1f, 1.12f, 2f)]
        [InlineData(WorkStateType.WorkStartsWithOneWorker, 0, true, 0.63f, 1.23f, 3f)]
        [InlineData(WorkStateType.WorkStartsWithOneWorker, 0, false, 0.7f, 2.4f, 4f, 3f)]
        public void Work_StartsAndProgressesByItsWorkStateTypeAndSpeedBonuses(WorkStateType type, int count, bool bonuses,
            float startedAt, float completedAt, float food, float timeScale = 1f)
        {
            // The expected values in each row also include the 0.1 s setup run before the click.
            // For example, Near starts at about 0.1 + 0.5 = 0.6 and Far arrives at about 0.1 +
            // 1.75 = 1.85, which is why the all-workers row starts at 1.88.
            Host.Reset();
            var fruit = Scene.Asset<Resource>("Fruit");
            var hand = Scene.Asset<WorkerResource>("Hand");
            var level = Scene.Level(new[] {Scene.Value(fruit, 0), Scene.Value(hand, 0)});
            RoadTests.Triangle();
            // Workers returning to Base stop at its edge at x 0.8 (0.5 plus radius 0.3).
            RoadTests.Point("Base", 0.5f, 0, 0.3f, "Base");
            Worker("Near", 6, hand);
            Worker("Far", 1, hand);
            // _workersCount only matters for WorkStartsWithSpecificWorkersCount. The other rows
            // pass 0.
            var bush = Bush(fruit, new[] {Task("Gather", hand, 2)}, null, "_stateType", type, "_workersCount", count);
            if (bonuses)
            {
                // In the bonus row the task ends at about 1.23 s, before Far can arrive. Only
                // Near's gift counts, so the food is 2 × 1.5 = 3 rather than the 4 brought in by
                // two workers.
                Bonus<WorkerSpeedBonus>(null, "toTask", "_speedModifier", 2f).Activate();
                Bonus<WorkSpeedBonus>("bush", "ripe", "_speedModifier", 2f).Activate();
                Bonus<WorkResourcesBonus>("bush", "ripe", "_resourceCountModifier", 1.5f).Activate();
            }
            // Seeded with -1 so the WorkStartsWithoutWorkers row, which never raises TaskStarted,
            // can still read its expected -1 without a missing-key exception.
            var times = new Dictionary<TaskManagerEventType, float> {{TaskManagerEventType.TaskStarted, -1f}};
            // Keeps the last Time.time seen for each event subtype.
            EventManager.Instance.AddEventListener<TaskInQueueEvent>(e => times[e.EventSubtype] = Time.time);
            Host.Run(0.1f);

            // The time scale is changed only after setup, so the 0.1 s setup run uses normal
            // speed.
            Time.timeScale = timeScale;
            Scene.Click(bush);
            Host.Run(6);
            Assert.Equal(startedAt, times[TaskManagerEventType.TaskStarted], 0.02f);
            Assert.Equal(completedAt, times[TaskManagerEventType.TaskComplete], 0.02f);
            Assert.Equal(food, level.GetResourceCount(fruit));
        }

        [Fact]
        public void Task_CancelledWhenTheSiteLeavesItsStateBeforeWorkAndFollowedByItsNextTask()
        {
            Host.Reset();
            var gold = Scene.Asset<Resource>("Gold");
            var hand = Scene.Asset<WorkerResource>("Hand");
            var level = Scene.Level(new[] {Scene.Value(gold, 10), Scene.Value(hand, 0)});
            RoadTests.Triangle();
            RoadTests.Point("Base", 0.5f, 0, 0.3f, "Base");
            var worker = Worker("Worker", 1, hand);
            var fill = Task("Fill", hand, 1);
            var dig = Task("Dig", hand, 1, gold, 3);
            Host.Set(dig, "_nextTask", fill);
            // Replaces the ripe transition so that only Dig's completion leads to a new state,
            // "dug" at index 3. From there, Fill's completion leads to picked.
            var bush = Bush(Scene.Asset<Resource>("Clay"), new[] {dig}, new object[]
            {
                "_states[0]._stateTransitions[0]._trigger", Scene.Asset<TaskTrigger>("Dug", "_targetType", TriggerWithLevelObjectType.TriggerOwner,
                    "_eventType", TaskManagerEventType.TaskComplete, "_tasks", new List<Task> {dig}),
                "_states[0]._stateTransitions[0]._states[0]._targetStateName", "dug", "_states[3]._name", "dug",
                "_states[3]._stateTransitions[0]._trigger", Scene.Asset<TaskTrigger>("Filled", "_targetType", TriggerWithLevelObjectType.TriggerOwner,
                    "_eventType", TaskManagerEventType.TaskComplete, "_tasks", new List<Task> {fill}),
                "_states[3]._stateTransitions[0]._states[0]._targetStateName", "picked"
            }, "_stateType", WorkStateType.WorkStartsWithOneWorker);
            // Gives the work component a "dug" state, so the Fill task can be worked too.
            Scene.Set(bush, Scene.State(1, "dug", "_workTime", 1f, "_stateType", WorkStateType.WorkStartsWithOneWorker));
            var events = TaskEvents();
            Host.Run(0.1f);

            Scene.Click(bush);
            // After 1 s the worker from x 1 is still on the way (about 1.75 s to arrive), so
            // leaving ripe now happens before work starts.
            Host.Run(1);
            bush.LevelObject.CurrentStateName = "dry";
            Assert.True(Host.RunUntil(() => worker.LevelObject.CurrentStateName == "idle", 5));
            // The worker has run back to the Base edge at x 0.8.
            Assert.Equal(0.8f, worker.transform.position.x, 3);
            // Dig's 3 gold stays charged after the cancellation: 10 − 3 = 7.
            Assert.Equal(7f, level.GetResourceCount(gold));
            Assert.Equal(new[] {"Dig TaskQueued", "Dig TaskCancelled"}, events);

            bush.LevelObject.CurrentStateName = "ripe";
            // Lets one frame pass after the state change before clicking again.
            Host.Frame();
            Scene.Click(bush);
            // Dig completes, the bush enters dug, Fill is queued as Dig's next task, and Fill's
            // completion leads to picked. The two cancellation events are skipped in the check
            // below.
            Assert.True(Host.RunUntil(() => bush.LevelObject.CurrentStateName == "picked", 15));
            Assert.Equal(new[] {"Dig TaskQueued", "Dig TaskStarted", "Dig TaskComplete", "Fill TaskQueued", "Fill TaskStarted",
                "Fill TaskComplete"}, events.Skip(2));
            // Only Dig charges gold, so the second run takes another 3: 7 − 3 = 4.
            Assert.Equal(4f, level.GetResourceCount(gold));
        }
    }
}
