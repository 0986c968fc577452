/*
 * Tests the level-object components that produce and activate things. Resource producers add
 * resources every cycle, object producers spawn prefab level objects at set positions or at road
 * points, and bonus activators pay for their bonuses and then activate them. Each test builds a
 * level, creates inactive units with states "run" and "stop", fills component state 0 through
 * Scene.State, activates them and advances simulated time. Events are collected through
 * Scene.Listen or EventManager. Setting LevelObject.CurrentStateName is how a test stops or
 * restarts a component.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.Bonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses.Speed;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.BonusActivator;
using Belmera.Game.LevelObject.Components.Producer;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Producer.ObjectProducer;
using Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer;
using Belmera.Game.Resources;
using UnityEngine;
using Xunit;

namespace Belmera.Tests
{
    public class ProducerBonusTests
    {
        /// <summary>An inactive level object tagged "mill" in state "run" (also "stop").</summary>
        private static GameObject Mill(string name = "Mill", string tag = "mill")
        {
            // The object comes back inactive, so callers can add components before activating it.
            return Scene.Unit(name, 0, tag, "run", "stop").gameObject;
        }

        /// <summary>Producer fields for state "run": type, cycle time and what each cycle adds.</summary>
        private static object[] Producing(BaseProducerComponentStateType type, float time, params object[] more)
        {
            // Type and cycle time come first, and any further field pairs are appended for the
            // same "run" state.
            return Scene.State(0, "run", new object[] {"_stateType", type, "_time", time}.Concat(more).ToArray());
        }

        [Fact]
        public void ResourceProducerAddsItsValuesEveryCycle()
        {
            Host.Reset();
            var wood = Scene.Asset<Resource>("Wood");
            var level = Scene.Level(new[] {Scene.Value(wood, 1)});
            var mill = Mill();
            Scene.Add<ResourceValueProducerComponent>(mill, Producing(BaseProducerComponentStateType.ContinuousProducing, 1,
                "_resourceValues", new List<ResourceValue> {new ResourceValue {Resource = wood, Count = 2}}));
            mill.SetActive(true);
            var produced = Scene.Listen((ResourceValueProducerComponentEvent e) => Time.time);

            // Over 2.2 s, two 1 s cycles of 2 wood each run, so the count is 1 + 2 + 2 = 5 and two
            // events fire.
            Host.Run(2.2f);
            Assert.Equal(5f, level.GetResourceCount(wood));
            Assert.Equal(2, produced.Count);

            // Sped up, production follows game time; slowed down, it keeps to real time.
            Time.timeScale = 3f;
            // At three times speed, one host second covers three cycles, bringing the event count
            // from 2 to 5.
            Host.Run(1f);
            Assert.Equal(5, produced.Count);
            Time.timeScale = 0.5f;
            // At half speed, one host second still completes a whole cycle, bringing the count to
            // 6.
            Host.Run(1f);
            Assert.Equal(6, produced.Count);
        }

        [Fact]
        public void ResourceProducer_RestartsOnLevelStartRunsOnceOrFasterWithBonusAndStopsWithItsState()
        {
            Host.Reset();
            var wood = Scene.Asset<Resource>("Wood");
            var config = Scene.Asset<GameLevelConfig>("LevelConfig");
            Host.Set(config, "_onLevelResources", new List<LimitedResourceValue> {Scene.Value(wood, 0)});
            Scene.Object("Main Camera", tag: "MainCamera").AddComponent<Camera>().gameObject.SetActive(true);
            var level = Scene.Add<GameLevel>(Scene.Object("Level"), "_levelConfig", config);
            // "mill" produces once and "fast" continuously. Both have 1 s cycles of 1 wood and
            // carry tags matching their names.
            var producers = new[] {(BaseProducerComponentStateType.OneTimeProducing, "mill"),
                (BaseProducerComponentStateType.ContinuousProducing, "fast")}.Select(p =>
            {
                var mill = Mill(p.Item2, p.Item2);
                Scene.Add<ResourceValueProducerComponent>(mill, Producing(p.Item1, 1,
                    "_resourceValues", new List<ResourceValue> {new ResourceValue {Resource = wood, Count = 1}}));
                mill.SetActive(true);
                return mill.GetComponent<ResourceValueProducerComponent>();
            }).ToArray();
            var produced = Scene.Listen((ResourceValueProducerComponentEvent e) => e.Target.name);

            // The producers run for 0.5 s before the level activates, and the later timings show
            // they start over once it does.
            Host.Run(0.5f);
            level.gameObject.SetActive(true);
            Host.Frame();
            // A speed modifier of 2 on "fast" halves its cycle to 0.5 s.
            TaskRuleTests.Bonus<ResourceValueProducerSpeedBonus>("fast", "run", "_speedModifier", 2f).Activate();
            Host.Run(0.8f);
            // At 0.8 s after the level starts, "fast" has finished one 0.5 s cycle and "mill" has
            // not yet reached 1 s.
            Assert.Equal(new[] {"fast"}, produced);
            Host.Run(1f);
            // By 1.8 s, "mill" has produced once at 1 s and "fast" has produced at 1 s and 1.5 s.
            // "mill" is one-time, so it does not repeat.
            Assert.Equal(new[] {"fast", "mill", "fast", "fast"}, produced);
            producers[1].LevelObject.CurrentStateName = "stop";
            Host.Run(1f);
            Assert.Equal(4, produced.Count);
            Assert.Equal(4f, level.GetResourceCount(wood));
            // Leaving the state stops "fast": no more events, wood stays at the four produced, and
            // its progress is back to 0.
            Assert.Equal(0f, producers[1].Progress);
        }

        /// <summary>A prefab of a level object tagged "sheep" with states "idle" and "walk".</summary>
        private static GameObject Sheep()
        {
            var sheep = Host.CreatePrefab("Sheep");
            Scene.Add<LevelObject>(sheep, "_currentStateName", "idle", "_states[0]._name", "idle", "_states[1]._name", "walk",
                "_tagCollection._tags", new List<string> {"sheep"});
            return sheep;
        }

        /// <summary>Object producer fields for state "run": the sheep prefab made in state "walk", each cycle, count times.</summary>
        private static ObjectProducerComponent Fold(string name, BaseProducerComponentStateType type, int count, params object[] more)
        {
            // Each call makes its own sheep prefab and one _objects entry per count, all naming
            // the same prefab in state "walk".
            var fold = Mill(name);
            var sheep = Sheep();
            var fields = Producing(type, 1, more).ToList();
            for (var i = 0; i < count; i++)
                fields.AddRange(new object[] {$"_componentStates[0]._objects[{i}]._producedObject", sheep,
                    $"_componentStates[0]._objects[{i}]._levelObjectStateName", "walk"});
            var producer = Scene.Add<ObjectProducerComponent>(fold, fields.ToArray());
            fold.SetActive(true);
            return producer;
        }

        private static List<LevelObject> Flock()
        {
            var flock = new List<LevelObject>();
            // The list is passed by ref, and the level fills it with every object tagged "sheep".
            Game.Level.Level.Instance.GetLevelObjectsByTags(new[] {"sheep"}, ref flock);
            return flock;
        }

        [Fact]
        public void ObjectProducerSpawnsAtItsPositionAndWaitsUntilTheObjectIsGone()
        {
            Host.Reset();
            Scene.Level(new LimitedResourceValue[0]);
            var pen = Scene.Object("Pen", 2, 1);
            Fold("Fold", BaseProducerComponentStateType.ContinuousProducing, 1, "_positions", new[] {pen.transform});

            // Two 1 s cycles fit into 2.5 s, yet ContinuousProducing leaves a single sheep while
            // that one still exists.
            Host.Run(2.5f);
            var sheep = Assert.Single(Flock());
            Assert.Equal(new Vector3(2, 1, 0), sheep.transform.position);
            Assert.Equal("walk", sheep.CurrentStateName);
            Object.Destroy(sheep.gameObject);
            // No replacement appears within 0.5 s of the destruction, but one has appeared 0.7 s
            // later.
            Host.Run(0.5f);
            Assert.Empty(Flock());
            Host.Run(0.7f);
            Assert.Single(Flock());

            // After a state with a nearest point, a state without one spawns at its positions again.
            RoadTests.Triangle();
            RoadTests.Point("Door", 4, 0, 0.3f, "Door");
            RoadTests.Point("Home", 8, 0, 0.3f, "Base");
            // The Stable's state 0 spawns at the "Door" point at x 4, with "Home" as its base.
            var stable = Fold("Stable", BaseProducerComponentStateType.ContinuousProducing, 1, "_nearestPointTag", "Door", "_basePointTag", "Base");
            Scene.Set(stable, Scene.State(1, "stop", "_stateType", BaseProducerComponentStateType.ContinuousProducing, "_time", 1f,
                "_positions", new[] {pen.transform}, "_objects[0]._producedObject", Sheep(), "_objects[0]._levelObjectStateName", "walk"));
            Host.Run(1.2f);
            Assert.Single(Flock(), s => s.transform.position.x == 4);
            stable.LevelObject.CurrentStateName = "stop";
            Host.Run(1.2f);
            // Once switched to "stop", the Stable spawns at the pen, next to the Fold's sheep
            // already there, so two sheep share the pen position.
            Assert.Equal(2, Flock().Count(s => s.transform.position.Equals(pen.transform.position)));
        }

        [Fact]
        public void ObjectProducer_UsesPositionsInTurnOrNearestTaggedPointOnlyWhileTheBaseIsReachable()
        {
            Host.Reset();
            Scene.Level(new LimitedResourceValue[0]);
            RoadTests.Triangle();
            RoadTests.Point("Rock", 5, 0, 0.5f, obstacle: true);
            var boulder = RoadTests.Point("Boulder", 2.5f, 2.5f, 0.3f, obstacle: true);
            RoadTests.Point("FarDoor", 8, 0, 0.3f, "Door");
            RoadTests.Point("NearDoor", 1, 0, 0.3f, "Door");
            RoadTests.Point("Home", 9, 0, 0.5f, "Base");
            var produced = new List<string>();
            // Only Produced events are kept, recording the name of the producing object.
            EventManager.Instance.AddEventListener<ObjectProducerEvent>(e =>
            {
                if (e.EventSubtype == ObjectProducerEventType.Produced) produced.Add(e.Target.name);
            });
            var pens = new[] {Scene.Object("Pen", -3, 1), Scene.Object("Pen", -4, 1)};
            Fold("Fold", BaseProducerComponentStateType.ContinuousProducingWithoutWaitGathering, 3,
                "_positions", pens.Select(p => p.transform).ToArray());
            var barn = Fold("Barn", BaseProducerComponentStateType.ContinuousProducing, 1,
                "_nearestPointTag", "Door", "_basePointTag", "Base");
            barn.transform.position = new Vector3(2, 0, 0);

            Host.Run(2.1f);
            // Both folds finish a cycle at 1 s and 2 s, Fold's event coming before Barn's each
            // time.
            Assert.Equal(new[] {"Fold", "Barn", "Fold", "Barn"}, produced);
            // Each cycle puts Fold's three sheep on the pens in turn, at -3, -4, -3, starting over
            // every cycle. Two cycles therefore give four at -3 and two at -4, and no Barn sheep
            // is among them.
            Assert.Equal(new[] {-4f, -4f, -3f, -3f, -3f, -3f}, Flock().Select(s => s.transform.position.x).OrderBy(x => x));
            Object.Destroy(boulder.gameObject);
            Host.Run(1f);
            // With the boulder gone, the Barn's sheep appears at NearDoor (1,0), which is closer
            // to the barn at x 2 than FarDoor at 8.
            Assert.Equal(new Vector3(1, 0, 0), Assert.Single(Flock(), s => s.transform.position.x > 0).transform.position);
        }

        /// <summary>A shrine whose bonus activator, in state "run" of the given type, activates the bonuses.</summary>
        private static BonusActivatorComponent Shrine(BonusActivatorComponentStateType type, params Bonus[] bonuses)
        {
            var shrine = Mill("Shrine");
            var activator = Scene.Add<BonusActivatorComponent>(shrine,
                Scene.State(0, "run", "_stateType", type, "_bonuses", bonuses.ToList()));
            shrine.SetActive(true);
            return activator;
        }

        [Fact]
        public void BonusActivatorPaysForItsBonusesWhichEndAfterTheirDurationOrWithTheState()
        {
            Host.Reset();
            var gold = Scene.Asset<Resource>("Gold");
            var priest = Scene.Asset<WorkerResource>("Priest");
            var level = Scene.Level(new[] {Scene.Value(gold, 10), Scene.Value(priest, 1)});
            // Haste lasts 1 s at triple level speed and costs 4 gold and 1 priest. Blessing is
            // endless, normal speed and free.
            var haste = Scene.Asset<LevelTimeSpeedBonus>("Haste", "_type", BonusType.Continuous, "_duration", 1f,
                "_speedModifier", 3f, "_costs[0]._resource", gold, "_costs[0]._resourceCount", 4,
                "_costs[1]._resource", priest, "_costs[1]._resourceCount", 1);
            var blessing = Scene.Asset<LevelTimeSpeedBonus>("Blessing", "_type", BonusType.Endless, "_speedModifier", 1f);
            var activator = Shrine(BonusActivatorComponentStateType.DeactivateWithComponent, haste, blessing);

            Host.Run(0.5f);
            Assert.Equal(2, activator.ActiveBonuses.Count);
            // Gold drops from 10 to 6 for Haste, while the priest count reads 1 again.
            Assert.Equal(6f, level.GetResourceCount(gold));
            Assert.Equal(1f, level.GetResourceCount(priest));
            Host.Run(1f);
            Assert.Equal(new[] {blessing}, activator.ActiveBonuses);
            // One second under Haste at speed 3 gives 3, plus 0.5 s at normal speed, for 3.5.
            Assert.Equal(3.5f, level.CurrentLevelTime, 1);
            activator.LevelObject.CurrentStateName = "stop";
            // With DeactivateWithComponent, leaving the state removes the endless bonus at once,
            // without waiting for a frame.
            Assert.Empty(activator.ActiveBonuses);
            Assert.Empty(level.GetBonuses<Bonus>());

            // A state left within the frame it was entered never completes its activation.
            activator.LevelObject.CurrentStateName = "run";
            activator.LevelObject.CurrentStateName = "stop";
            Host.Frame();
            Assert.Empty(level.GetBonuses<Bonus>());
            // Gold is still 6, so the short re-entry charged nothing.
            Assert.Equal(6f, level.GetResourceCount(gold));
        }

        [Fact]
        public void Bonus_UnaffordableOneIsNotActivatedAndKeepActiveOneOutlivesTheStateAndSpeedsRunners()
        {
            Host.Reset();
            var gold = Scene.Asset<Resource>("Gold");
            var level = Scene.Level(new[] {Scene.Value(gold, 5)});
            var events = Scene.Listen((BonusEvent e) => e.EventSubtype);
            var rewind = Scene.Asset<LevelTimeBonus>("Rewind", "_bonusTime", 10f, "_costs[0]._resource", gold, "_costs[0]._resourceCount", 6);
            // Rewind costs 6 gold while only 5 are held, so activation is refused without an event
            // or a payment.
            rewind.Activate();
            Assert.Empty(events);
            Assert.Equal(5f, level.GetResourceCount(gold));

            RoadTests.Triangle();
            RoadTests.Point("Goal", 9, 0, 0.5f, "Goal");
            var runner = RoadTests.Runner("Runner", 1, 0, "_stateType", RunnerStateType.TaggedWaypoint, "_targetWaypointTag", "Goal");
            Host.Set(runner.GetComponent<LevelObject>(), "_tagCollection._tags", new List<string> {"runner"});
            runner.gameObject.SetActive(true);
            // KeepActive is given the unaffordable Rewind and a runner bonus for objects tagged
            // "runner" in state "go".
            var activator = Shrine(BonusActivatorComponentStateType.KeepActive, rewind,
                TaskRuleTests.Bonus<RunnerSpeedBonus>("runner", "go", "_speedModifier", 2f));
            Assert.True(Host.RunUntil(() => runner.LevelObject.CurrentStateName == "rest", 1.1f));
            // The runner stops at 8.5, the edge of the Goal point at 9 with radius 0.5.
            Assert.Equal(8.5f, runner.transform.position.x, 3);
            // Only the runner bonus is active, because Rewind's cost still exceeds the gold.
            Assert.IsType<RunnerSpeedBonus>(Assert.Single(activator.ActiveBonuses));
            activator.LevelObject.CurrentStateName = "stop";
            // With KeepActive, the bonus outlives the activator's state and stays in the level.
            Assert.Single(level.GetBonuses<RunnerSpeedBonus>());
            Assert.Equal(new[] {BonusEventType.Activated}, events);
            level.GetBonuses<RunnerSpeedBonus>().Single().Deactivate();
            // Deactivating the bonus directly also removes it from the activator's list.
            Assert.Empty(activator.ActiveBonuses);
        }
    }
}
