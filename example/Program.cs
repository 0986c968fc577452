/*
 * Builds a small gathering level in the stub host, clicks the bush through simulated mouse input
 * whenever it can take a new task, prints what the game reports, and returns 0 on a win or 1 after
 * 120 simulated seconds. BuildLevel creates each object inactive, fills its serialized fields
 * through Host.Set, then activates it, so components wake with their settings already in place.
 * One Frame then runs their Start. Main must call Host.Reset first and register its listeners
 * before RunUntil, because RunUntil drives all game time.
 */
using System;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils;
using UnityEngine;

namespace Belmera.Example
{
    /// <summary>
    /// The start: does the host's part (what a Unity scene and player would do) for one level and
    /// prints what the game reports. Every result comes from the game's own classes.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            // Reset destroys every object of an earlier session and resets Time and Input, so tag
            // searches and the printed times cover only this level.
            Host.Reset();
            // Two workers are made, at x 1.0 and 1.1, next to the base point.
            var (bush, work, food) = BuildLevel(2);
            var won = false;

            // Listeners are added after BuildLevel's first frame, so nothing raised while the
            // objects woke and started is printed; each line is stamped with Time.time, six wide
            // with two decimals.
            EventManager.Instance.AddEventListener<TaskInQueueEvent>(e =>
                Console.WriteLine($"{Time.time,6:F2}s  {e.EventSubtype}: {e.Target.Task.name} on {e.Target.Target.name}"));
            EventManager.Instance.AddEventListener<RunnerComponentEvent>(e =>
            {
                // Only arrivals are printed; the runner's other event kinds pass without output.
                if (e.EventSubtype == RunnerComponentEventType.CompleteRunning)
                    Console.WriteLine($"{Time.time,6:F2}s  {e.Target.name} ran to its target");
            });
            EventManager.Instance.AddEventListener<WorkComponentEvent>(e =>
            {
                if (e.EventSubtype == WorkComponentEventType.WorkComplete)
                    Console.WriteLine($"{Time.time,6:F2}s  work complete on {e.Target.name}");
            });
            EventManager.Instance.AddEventListener<RunnerBackpackEvent>(e =>
                Console.WriteLine($"{Time.time,6:F2}s  {e.Target.name} moved its backpack to the level: " +
                                  $"Food {Level.Instance.GetResourceCount(food)}"));
            EventManager.Instance.AddEventListener<LevelEvent>(e =>
            {
                Console.WriteLine($"{Time.time,6:F2}s  {e.EventSubtype}");
                // The |= keeps won true once LevelComplete has been seen, even if later level
                // events arrive before RunUntil checks it after the frame.
                won |= e.EventSubtype == LevelEventType.LevelComplete;
            });

            // The player clicks the bush whenever it offers its task and no task of it is queued.
            Host.MouseScreenPosition = Camera.main.WorldToScreenPoint(bush.transform.position);
            // RunUntil calls the lambda once before the first frame and again after each 1/60 s
            // frame, for at most 120 s, which is about 7200 frames.
            Host.RunUntil(() =>
            {
                // A press made here is seen by game code only during the next Frame, which clears
                // one-frame input at its end, so at most one click lands per frame.
                if (work.CurrentTask == null && bush.CurrentState.Tasks.Count > 0) Host.PressMouse(0);
                return won;
            }, 120);

            Console.WriteLine($"Food: {Level.Instance.GetResourceCount(food)}");
            // Exit code 0 means the win condition fired within 120 s; 1 means time ran out first.
            return won ? 0 : 1;
        }

        /// <summary>
        /// A road from x 0 to 10, a base point at x 1, workers (idle, to task, to base) and a bush
        /// at x 9 whose "ripe" state offers a Gather task that costs one worker and gives 2 Food;
        /// gathered, it is "picked" until its regrow animation ends. The level is won at 10 Food.
        /// </summary>
        public static (LevelObject bush, WorkComponent work, Resource food) BuildLevel(int workers)
        {
            // The same Food asset is used by the level limits, the win trigger and the bush's
            // reward, so all three refer to one resource object.
            var food = ScriptableObject.CreateInstance<Resource>();
            food.name = "Food";
            var worker = ScriptableObject.CreateInstance<WorkerResource>();
            worker.name = "Worker";

            // The MainCamera tag lets Camera.main find this camera for the screen point Main
            // computes.
            var camera = Inactive("Main Camera", 0, "MainCamera");
            camera.AddComponent<Camera>();
            camera.SetActive(true);

            var config = ScriptableObject.CreateInstance<GameLevelConfig>();
            // Both resources are capped at 100. The win trigger fires when Food changes to 10 or
            // more, which at 2 Food per gather takes five gathers if Food starts at 0.
            Set(config, "_resourcesAreLimited", true,
                "_onLevelResources", new List<LimitedResourceValue>
                {
                    new LimitedResourceValue {Resource = food, ResourceLimit = 100},
                    new LimitedResourceValue {Resource = worker, ResourceLimit = 100}
                },
                "_winConditions[0]._trigger", Asset<ResourceValueTrigger>("Food10",
                    "_eventType", ResourceValueEventType.ResourceValueChanged, "_resource", food,
                    "_resourceCount._comparison", ValueComparer.ComparisonType.GreaterOrEqual,
                    "_resourceCount._value", 10f));
            // The level gets its config while still inactive, so its Awake and OnEnable already
            // see the config.
            var level = Inactive("Level", 0);
            Set(level.AddComponent<GameLevel>(), "_levelConfig", config);
            level.SetActive(true);

            var road = Inactive("Road", 0);
            // Two vertices at x 0 and x 10; edge 0 is given second vertex 1 and length 10, the
            // distance between them.
            Set(road.AddComponent<NavGraph>(), "_vertices", new[] {new Vector2(0, 0), new Vector2(10, 0)},
                "_edges[0]._vertex2", 1, "_edges[0]._length", 10f);
            road.SetActive(true);

            // The Base tag is what the workers' returning runner state searches for.
            var basePoint = Inactive("Base", 1, "Base");
            Set(basePoint.AddComponent<NavGraphPoint>(), "_radius", 0.5f);
            basePoint.SetActive(true);

            for (var i = 0; i < workers; i++)
            {
                // Workers are spaced 0.1 apart along x, starting at the base point's x 1.
                var unit = Inactive("Worker" + i, 1 + i * 0.1f);
                // Worker cycle: idle until a task is received, toTask until the task completes,
                // toBase until the runner finishes running, then idle again. Each trigger reacts
                // to the owner's own events.
                Set(unit.AddComponent<LevelObject>(), "_currentStateName", "idle",
                    "_states[0]._name", "idle", "_states[1]._name", "toTask", "_states[2]._name", "toBase",
                    "_states[0]._stateTransitions[0]._trigger", Asset<WorkerComponentTrigger>("Received",
                        "_targetType", TriggerWithLevelObjectType.TriggerOwner, "_eventType", WorkerComponentEventType.TaskRecieved),
                    "_states[0]._stateTransitions[0]._states[0]._targetStateName", "toTask",
                    "_states[1]._stateTransitions[0]._trigger", Asset<WorkerComponentTrigger>("Done",
                        "_targetType", TriggerWithLevelObjectType.TriggerOwner, "_eventType", WorkerComponentEventType.TaskComplete),
                    "_states[1]._stateTransitions[0]._states[0]._targetStateName", "toBase",
                    "_states[2]._stateTransitions[0]._trigger", Asset<RunnerComponentTrigger>("Back",
                        "_targetType", TriggerWithLevelObjectType.TriggerOwner, "_eventType", RunnerComponentEventType.CompleteRunning),
                    "_states[2]._stateTransitions[0]._states[0]._targetStateName", "idle");
                unit.AddComponent<NavGraphAgent>();
                // The worker component is of type Active in idle and Busy in toTask and toBase,
                // with the Worker resource in both.
                Set(unit.AddComponent<WorkerComponent>(),
                    "_componentStates[0]._levelObjectStatesList._levelObjectStateNames", new List<string> {"idle"},
                    "_componentStates[0]._stateType", WorkerComponentStateType.Active,
                    "_componentStates[0]._resource", worker,
                    "_componentStates[1]._levelObjectStatesList._levelObjectStateNames", new List<string> {"toTask", "toBase"},
                    "_componentStates[1]._stateType", WorkerComponentStateType.Busy,
                    "_componentStates[1]._resource", worker);
                // Runner: Idle in idle, Task in toTask; in toBase it runs to the waypoint tagged
                // Base, with _clearBackpackOnArrival set.
                Set(unit.AddComponent<RunnerComponent>(), "_speedParameters[0]._speed", 4f,
                    "_componentStates[0]._levelObjectStatesList._levelObjectStateNames", new List<string> {"idle"},
                    "_componentStates[0]._stateType", RunnerStateType.Idle,
                    "_componentStates[1]._levelObjectStatesList._levelObjectStateNames", new List<string> {"toTask"},
                    "_componentStates[1]._stateType", RunnerStateType.Task,
                    "_componentStates[2]._levelObjectStatesList._levelObjectStateNames", new List<string> {"toBase"},
                    "_componentStates[2]._stateType", RunnerStateType.TaggedWaypoint,
                    "_componentStates[2]._targetWaypointTag", "Base",
                    "_componentStates[2]._clearBackpackOnArrival", true);
                unit.SetActive(true);
            }

            var gather = Asset<Task>("Gather", "_taskCostsNew[0]._resource", worker, "_taskCostsNew[0]._resourceCount", 1);
            var bushObject = Inactive("Bush", 9);
            var animator = bushObject.AddComponent<Animator>();
            animator.AddState("ripe", 1f, true);
            animator.AddState("regrow", 1f, false);
            var bush = bushObject.AddComponent<LevelObject>();
            // Bush cycle: ripe offers Gather and moves to picked when a task on the bush
            // completes; picked plays the regrow animator state and returns to ripe on
            // AnimationEnd. The ripe state's task list is what Main checks through
            // bush.CurrentState.Tasks.
            Set(bush, "_currentStateName", "ripe",
                "_states[0]._name", "ripe", "_states[0]._animatorStateName", "ripe",
                "_states[0]._tasks", new List<Task> {gather},
                "_states[0]._stateTransitions[0]._trigger", Asset<TaskTrigger>("Gathered",
                    "_targetType", TriggerWithLevelObjectType.TriggerOwner, "_eventType", TaskManagerEventType.TaskComplete),
                "_states[0]._stateTransitions[0]._states[0]._targetStateName", "picked",
                "_states[1]._name", "picked", "_states[1]._animatorStateName", "regrow",
                "_states[1]._stateTransitions[0]._trigger", Asset<LevelObjectTrigger>("Regrown",
                    "_targetType", TriggerWithLevelObjectType.TriggerOwner, "_eventType", LevelObjectEventType.AnimationEnd),
                "_states[1]._stateTransitions[0]._states[0]._targetStateName", "ripe");
            bushObject.AddComponent<PolygonCollider2D>();
            var work = bushObject.AddComponent<WorkComponent>();
            // Work runs only while the bush is ripe, starts with one worker, has a work time of 1,
            // and gives 2 Food through entry 0 of the per-worker list.
            Set(work, "_componentStates[0]._levelObjectStatesList._levelObjectStateNames", new List<string> {"ripe"},
                "_componentStates[0]._stateType", WorkStateType.WorkStartsWithOneWorker,
                "_componentStates[0]._workTime", 1f,
                "_componentStates[0]._resourceValuesForWorkers[0]._resourceValues",
                new List<ResourceValue> {new ResourceValue {Resource = food, Count = 2}});
            var workPoint = Inactive("WorkPoint", 8.5f);
            // Passing true keeps the point at world x 8.5 after parenting, half a unit short of
            // the bush.
            workPoint.transform.SetParent(bushObject.transform, true);
            Set(workPoint.AddComponent<NavGraphPoint>(), "_radius", 0.5f);
            workPoint.SetActive(true);
            // The work point was activated while its parent was still inactive, so its components
            // stay unawakened until this call refreshes the whole tree.
            bushObject.SetActive(true);
            // This one frame runs Start on every behaviour before Main adds its listeners and
            // starts clicking.
            Host.Frame();
            return (bush, work, food);
        }

        /// <summary>
        /// Objects start inactive so that components added before SetActive(true) get Awake and
        /// OnEnable only after Set has filled their fields; on an active object, AddComponent would
        /// wake them at once.
        /// </summary>
        private static GameObject Inactive(string name, float x, string tag = null)
        {
            var gameObject = new GameObject(name);
            gameObject.SetActive(false);
            gameObject.transform.position = new Vector3(x, 0, 0);
            if (tag != null) gameObject.tag = tag;
            return gameObject;
        }

        private static T Asset<T>(string name, params object[] fields) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            Set(asset, fields);
            return asset;
        }

        /// <summary>Serialized fields as path, value pairs, as a scene file holds them.</summary>
        private static void Set(object target, params object[] fields)
        {
            // Pairs are read two at a time, path then value, and applied in order; an odd count
            // throws when the last path has no value.
            for (var i = 0; i < fields.Length; i += 2)
                Host.Set(target, (string) fields[i], fields[i + 1]);
        }
    }
}
