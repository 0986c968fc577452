/*
 * Exercises road navigation and the components built on it, in a small scene made from scratch for
 * each test. The scene has a NavGraph of vertices and edges, NavGraphPoint circles that mark
 * tagged destinations or obstacles, runners that walk the graph to a tagged point, a units base
 * that counts idle runners at its point, and a waypoint seeker that looks for tagged objects near
 * a point. Every test starts with Host.Reset and Scene.Level, then builds roads and points before
 * activating any unit. It drives time with Host.Run or Host.RunUntil while event listeners record,
 * in order, what the components reported.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.UnitsBase;
using Belmera.Game.LevelObject.Components.WaypointSeeker;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Utils;
using Belmera.Utils.Tags;
using UnityEngine;
using Xunit;

namespace Belmera.Tests
{
    public class RoadTests
    {
        /// <summary>A triangle of roads: A(0,0)-B(10,0) below, A-C(5,5) and C-B above.</summary>
        internal static void Triangle()
        {
            var road = Scene.Object("Roads");
            // Field paths and their values are given in pairs. Edge lengths are the straight
            // distances: A to B is 10, and A or B to C is sqrt(5² + 5²) ≈ 7.071. Each edge lists
            // the other two as related, since in a triangle every pair of edges shares a vertex.
            Scene.Add<NavGraph>(road, "_vertices", new[] {new Vector2(0, 0), new Vector2(10, 0), new Vector2(5, 5)},
                "_edges[0]._vertex2", 1, "_edges[0]._length", 10f, "_edges[0]._relatedEdges", new[] {1, 2},
                "_edges[1]._vertex2", 2, "_edges[1]._length", 7.071f, "_edges[1]._relatedEdges", new[] {0, 2},
                "_edges[2]._vertex1", 2, "_edges[2]._vertex2", 1, "_edges[2]._length", 7.071f, "_edges[2]._relatedEdges", new[] {0, 1});
            road.SetActive(true);
        }

        internal static NavGraphPoint Point(string name, float x, float y, float radius, string tag = null, bool obstacle = false)
        {
            var point = Scene.Add<NavGraphPoint>(Scene.Object(name, x, y, tag), "_radius", radius, "_obstacle", obstacle);
            point.gameObject.SetActive(true);
            return point;
        }

        /// <summary>
        /// An inactive unit in state "go", whose runner (speed 4) does what the fields say, turning
        /// to state "rest" (an idle runner) when it has arrived.
        /// </summary>
        internal static RunnerComponent Runner(string name, float x, float y, params object[] goFields)
        {
            // The unit is returned inactive. Callers that need another starting state or tags set
            // them before activating it, as the second units base test does.
            var unit = Scene.Object(name, x, y);
            // The single transition leaves "go" for "rest" when this unit's own runner raises
            // CompleteRunning, so a runner that arrives falls idle with no further setup.
            Scene.Add<LevelObject>(unit, "_currentStateName", "go", "_states[0]._name", "go", "_states[1]._name", "rest",
                "_states[0]._stateTransitions[0]._trigger", Scene.Trigger<RunnerComponentTrigger>(RunnerComponentEventType.CompleteRunning,
                    "_targetType", TriggerWithLevelObjectType.TriggerOwner),
                "_states[0]._stateTransitions[0]._states[0]._targetStateName", "rest");
            // State 0 takes the caller's go fields and state 1 is an idle runner; both field lists
            // are joined into one array.
            var runner = Scene.Add<RunnerComponent>(unit, Scene.State(0, "go", goFields)
                .Concat(Scene.State(1, "rest", "_stateType", RunnerStateType.Idle)).ToArray());
            // The timings in the tests rely on speed 4: half a second covers 2 units, two seconds
            // cover 8.
            Host.Set(runner, "_speedParameters[0]._speed", 4f);
            return runner;
        }

        [Fact]
        public void RunnerDetoursAroundRockToTaggedPointAndUnloadsBackpack()
        {
            Host.Reset();
            // The level starts with 1 stone, so unloading a backpack of 3 must leave 4.
            var stone = Scene.Asset<Resource>("Stone");
            var level = Scene.Level(new[] {Scene.Value(stone, 1)});
            Triangle();
            // The rock sits on the middle of the lower edge A–B, blocking the straight way from
            // the start to the goal, so the only route runs over C.
            Point("Rock", 5, 0, 0.5f, obstacle: true);
            Point("Goal", 9, 0, 0.5f, "Goal");
            var events = Scene.Listen((RunnerComponentEvent e) => e.EventSubtype);
            var runner = Runner("Walker", 1, 0.3f, "_stateType", RunnerStateType.TaggedWaypoint,
                "_targetWaypointTag", "Goal", "_clearBackpackOnArrival", true);
            runner.gameObject.SetActive(true);
            runner.AddToBackpack(new[] {new ResourceValue {Resource = stone, Count = 3}});
            // Stopped on the way and sent to the same point again, it runs on.
            Host.Run(0.5f);
            runner.LevelObject.CurrentStateName = "rest";
            runner.LevelObject.CurrentStateName = "go";

            // Tracking the highest y shows the detour: vertex C is at y 5, and the assert checks
            // it to one decimal.
            var highest = 0f;
            Assert.True(Host.RunUntil(() =>
            {
                highest = Mathf.Max(highest, runner.transform.position.y);
                return events.Contains(RunnerComponentEventType.CompleteRunning);
            }, 10));
            Assert.Equal(5f, highest, 1);
            // The goal is at x 9 with radius 0.5. Coming down from B at x 10 after the detour, the
            // runner stops at x 9.5, the edge of the goal's circle on its side.
            Assert.Equal(new Vector3(9.5f, 0, 0), runner.transform.position);
            // 1 already in the level plus 3 from the backpack gives 4, because
            // _clearBackpackOnArrival empties the load into the level on arrival.
            Assert.Equal(4f, level.GetResourceCount(stone));
            Assert.True(runner.BackpackIsEmpty);
            // Moved events are filtered out. Idle follows CompleteRunning because the transition
            // then puts the unit into the idle "rest" state.
            Assert.Equal(new[] {RunnerComponentEventType.StartRunning, RunnerComponentEventType.StartRunning,
                RunnerComponentEventType.CompleteRunning, RunnerComponentEventType.Idle}, events.Where(e => e != RunnerComponentEventType.Moved));
        }

        [Fact]
        public void Runner_TakesFirstReachableTaggedPointAndReportsWhenNoneIsReachable()
        {
            Host.Reset();
            var stone = Scene.Asset<Resource>("Stone");
            var level = Scene.Level(new[] {Scene.Value(stone, 1)});
            Triangle();
            Point("Rock", 5, 0, 0.5f, obstacle: true);
            // The boulder sits at (2.5, 2.5), the midpoint of edge A–C. Together with the rock, it
            // cuts the start off from everything beyond the rock on either route.
            Point("Boulder", 2.5f, 2.5f, 0.3f, obstacle: true);
            Point("FarGoal", 9, 0, 0.5f, "Goal");
            // NearGoal at x 3 lies between the start and the rock and is the one reachable Goal
            // point, so FarGoal behind the rock is never taken.
            Point("NearGoal", 3, 0, 0.5f, "Goal");
            // The cave at x 8 lies behind the rock, so the "Cave" tag names a point that exists
            // but cannot be reached.
            Point("Cave", 8, 0, 0.5f, "Cave");
            var events = new List<string>();
            EventManager.Instance.AddEventListener<RunnerComponentEvent>(e =>
            {
                if (e.EventSubtype != RunnerComponentEventType.Moved) events.Add(e.Target.name + " " + e.EventSubtype);
            });
            var toGoal = Runner("ToGoal", 1, 0, "_stateType", RunnerStateType.TaggedWaypoint, "_targetWaypointTag", "Goal");
            var toCave = Runner("ToCave", 1, 0, "_stateType", RunnerStateType.TaggedWaypoint, "_targetWaypointTag", "Cave");
            // No point carries the tag "Nowhere".
            var lost = Runner("Lost", 1, 0, "_stateType", RunnerStateType.TaggedWaypoint, "_targetWaypointTag", "Nowhere");
            foreach (var runner in new[] {toGoal, toCave, lost}) runner.gameObject.SetActive(true);
            toGoal.AddToBackpack(new[] {new ResourceValue {Resource = stone, Count = 3}});

            // Two seconds allow 8 units, far more than any reachable trip needs, so the positions
            // below are final.
            Host.Run(2);
            // 2.5 is NearGoal's x 3 minus its radius 0.5: coming from the left, the runner stops
            // at the near side of the circle.
            Assert.Equal(new Vector3(2.5f, 0, 0), toGoal.transform.position);
            Assert.Equal(new Vector3(1, 0, 0), toCave.transform.position);
            Assert.Equal(new Vector3(1, 0, 0), lost.transform.position);
            // An unreachable target and a missing one both end in TargetWaypointNotFound, and
            // neither runner leaves x 1.
            Assert.Equal(new[] {"ToCave TargetWaypointNotFound", "Lost TargetWaypointNotFound"},
                events.Where(e => !e.StartsWith("ToGoal")));
            Assert.Contains("ToGoal CompleteRunning", events);
            // Without _clearBackpackOnArrival, the load stays in the backpack and the level keeps
            // its single stone.
            Assert.False(toGoal.BackpackIsEmpty);
            Assert.Equal(1f, level.GetResourceCount(stone));
        }

        [Fact]
        public void Road_VerticalEdgeHoldsPointsAndObstacles()
        {
            Host.Reset();
            Scene.Level(new LimitedResourceValue[0]);
            // Two roads meet at (6, 0): edge 0 runs along y 0 and edge 1 runs up the line x 6 to
            // (6, 6).
            Scene.Make<NavGraph>("Roads", "_vertices", new[] {new Vector2(0, 0), new Vector2(6, 0), new Vector2(6, 6)},
                "_edges[0]._vertex2", 1, "_edges[0]._length", 6f, "_edges[0]._relatedEdges", new[] {1},
                "_edges[1]._vertex1", 1, "_edges[1]._vertex2", 2, "_edges[1]._length", 6f, "_edges[1]._relatedEdges", new[] {0});
            Point("Well", 6, 2, 0.5f, "Well");
            Point("Home", 2, 0, 0.5f, "Home");
            // The rock at (6, 4) blocks the vertical road between the well and its top end.
            Point("Rock", 6, 4, 0.5f, obstacle: true);
            var events = new List<string>();
            EventManager.Instance.AddEventListener<RunnerComponentEvent>(e =>
            {
                if (e.EventSubtype != RunnerComponentEventType.Moved) events.Add(e.Target.name + " " + e.EventSubtype);
            });
            var toWell = Runner("ToWell", 0.5f, 0, "_stateType", RunnerStateType.TaggedWaypoint, "_targetWaypointTag", "Well");
            // WalledIn starts at (6, 5.5), above the rock, so its only way down to Home at (2, 0)
            // is blocked.
            var walledIn = Runner("WalledIn", 6, 5.5f, "_stateType", RunnerStateType.TaggedWaypoint, "_targetWaypointTag", "Home");
            toWell.gameObject.SetActive(true);
            walledIn.gameObject.SetActive(true);

            Host.Run(3);
            // From (0.5, 0) the runner goes 5.5 units to the corner, then up. The well at y 2 with
            // radius 0.5 stops it at y 1.5, 7 units in all, within the 12 that 3 seconds allow.
            Assert.Equal(new Vector3(6, 1.5f, 0), toWell.transform.position);
            Assert.Contains("ToWell CompleteRunning", events);
            Assert.Equal(new[] {"WalledIn TargetWaypointNotFound"}, events.Where(e => e.StartsWith("WalledIn")));

            // Two points that each cut the road once, near its two ends, are joined along it.
            var gate = Point("Gate", -0.2f, 0, 0.5f);
            var pen = Point("Pen", 5.8f, -0.4f, 0.5f);
            // The gate's circle covers the lower road up to x 0.3. The pen, 0.4 below the road
            // with radius 0.5, starts at 5.8 − sqrt(0.5² − 0.4²) = 5.5. The expected 5.2 is the
            // stretch between these, checked to 3 decimals.
            Assert.Equal(5.2f, NavGraph.Instance.GetPath(gate.AffectedEdges, pen.AffectedEdges), 3);
        }

        /// <summary>A base in state "open" with its point tagged "Base" at x 9, turning "full" when its trigger counts enough units.</summary>
        private static UnitsBaseComponent Base(float needed)
        {
            var home = Scene.Unit("Home", 9, "", "open", "full");
            // The trigger fires on UnitArrived once the base counts at least the needed number of
            // units, and moves the base from "open" to "full".
            Scene.Set(home, "_states[0]._stateTransitions[0]._trigger", Scene.Asset<UnitsBaseComponentTrigger>("Crowd",
                    "_targetType", TriggerWithLevelObjectType.TriggerOwner, "_eventType", UnitsBaseComponentEventType.UnitArrived,
                    "_unitsCount._comparison", ValueComparer.ComparisonType.GreaterOrEqual, "_unitsCount._value", needed),
                "_states[0]._stateTransitions[0]._states[0]._targetStateName", "full");
            var unitsBase = Scene.Add<UnitsBaseComponent>(home.gameObject, Scene.State(0, "open full"));
            var gate = Scene.Object("Gate", 9, 0, "Base");
            // Parenting keeps the child's world position, so the "Base" point stays at (9, 0) on
            // the lower road whatever the home's transform is.
            gate.transform.SetParent(home.transform, true);
            Scene.Add<NavGraphPoint>(gate, "_radius", 0.5f);
            gate.SetActive(true);
            home.gameObject.SetActive(true);
            return unitsBase;
        }

        [Fact]
        public void UnitsBaseCountsRunnersIdleAtItForItsTrigger()
        {
            Host.Reset();
            Scene.Level(new LimitedResourceValue[0]);
            Triangle();
            var unitsBase = Base(2);
            var events = Scene.Listen((UnitsBaseComponentEvent e) => e.EventSubtype);
            // Units start at x 1 and 3 on the lower road and walk right to the base point at x 9;
            // with no obstacle, both arrive and fall idle.
            foreach (var x in new[] {1f, 3f})
                Runner("Unit" + x, x, 0, "_stateType", RunnerStateType.TaggedWaypoint, "_targetWaypointTag", "Base")
                    .gameObject.SetActive(true);

            // The base turns "full" only when its count reaches 2, so both runners must have
            // arrived within the limit.
            Assert.True(Host.RunUntil(() => unitsBase.LevelObject.CurrentStateName == "full", 5));
            // A null tag collection counts every unit on the base.
            Assert.Equal(2, unitsBase.GetUnitsOnBaseCount(null));
            Assert.Equal(new[] {UnitsBaseComponentEventType.UnitArrived, UnitsBaseComponentEventType.UnitArrived}, events);
        }

        [Fact]
        public void UnitsBase_CountsOnlyIdleRunnersWithinItsPointAndByTagsAndHearsThemLeave()
        {
            Host.Reset();
            Scene.Level(new LimitedResourceValue[0]);
            Triangle();
            Point("Cave", 3, 0, 0.5f, "Cave");
            var unitsBase = Base(3);
            var events = Scene.Listen((UnitsBaseComponentEvent e) => e.EventSubtype);
            // The base point at x 9 with radius 0.5 covers x 8.5 to 9.5, so the runners at 9.4 and
            // 8.6 are inside and the one at 9.6 is just outside.
            var runners = new[] {9.4f, 8.6f, 9.6f}.Select(x =>
                Runner("Unit" + x, x, 0, "_stateType", RunnerStateType.TaggedWaypoint, "_targetWaypointTag", "Cave")).ToArray();
            // Setting "rest" before activation makes every runner idle from the start; their "go"
            // state would send them to the cave at x 3.
            foreach (var runner in runners) Host.Set(runner.GetComponent<LevelObject>(), "_currentStateName", "rest");
            // Only the runner at 9.4 gets the porter tag, so the filtered count below is 1.
            Host.Set(runners[0].GetComponent<LevelObject>(), "_tagCollection._tags", new List<string> {"porter"});
            foreach (var runner in runners) runner.gameObject.SetActive(true);

            Host.Run(0.5f);
            Assert.Equal(2, unitsBase.GetUnitsOnBaseCount(null));
            Assert.Equal(1, unitsBase.GetUnitsOnBaseCount(new TagCollection(new[] {"porter"})));
            // Sending runner 0 away raises UnitLeft. Runner 2 was never counted, so its leaving
            // raises nothing.
            runners[0].LevelObject.CurrentStateName = "go";
            runners[2].LevelObject.CurrentStateName = "go";
            Host.Run(0.5f);
            Assert.Equal(1, unitsBase.GetUnitsOnBaseCount(null));
            Assert.Equal(new[] {UnitsBaseComponentEventType.UnitArrived, UnitsBaseComponentEventType.UnitArrived,
                UnitsBaseComponentEventType.UnitLeft}, events);
            // Three units are needed and the count never passed 2, so the base stays "open".
            Assert.Equal("open", unitsBase.LevelObject.CurrentStateName);
        }

        /// <summary>A level object in state "idle" with one tag, made active (or a prefab when asked).</summary>
        private static GameObject Thing(string name, float x, float y, string tag, bool prefab = false)
        {
            // The prefab branch takes no coordinates, so the position is set on the next line for
            // both branches.
            var thing = prefab ? Host.CreatePrefab(name) : Scene.Object(name, x, y);
            thing.transform.position = new Vector3(x, y, 0);
            Scene.Add<LevelObject>(thing, "_currentStateName", "idle", "_states[0]._name", "idle", "_states[1]._name", "busy",
                "_tagCollection._tags", new List<string> {tag});
            // A prefab is left inactive and serves only as a template for Object.Instantiate.
            if (!prefab) thing.SetActive(true);
            return thing;
        }

        /// <summary>A seeker in state "seek" looking for "well" within 1.5 of the point (3, 0) turned with it; "found" on success.</summary>
        private static WaypointSeekerComponent Seeker(float angle)
        {
            var levelObject = Scene.Unit("Seeker", 0, "", "seek", "found");
            // Rotation about z turns the seeking point with the seeker: at 90 degrees, (3, 0)
            // becomes (0, 3); at 0 it stays (3, 0).
            levelObject.transform.rotation = Quaternion.Euler(0, 0, angle);
            Scene.Set(levelObject, "_states[0]._stateTransitions[0]._trigger", Scene.Trigger<WaypointSeekerComponentTrigger>(
                    WaypointSeekerComponentEventType.WaypointFound, "_targetType", TriggerWithLevelObjectType.TriggerOwner),
                "_states[0]._stateTransitions[0]._states[0]._targetStateName", "found");
            var seeker = Scene.Add<WaypointSeekerComponent>(levelObject.gameObject, Scene.State(0, "seek",
                "_targetTags._tags", new List<string> {"well"}, "_seekingRadius", 1.5f, "_seekingPoint", new Vector3(3, 0, 0)));
            levelObject.gameObject.SetActive(true);
            return seeker;
        }

        [Fact]
        public void WaypointSeekerFindsObjectWithTargetTagWithinItsRadius()
        {
            Host.Reset();
            Scene.Level(new LimitedResourceValue[0]);
            // The well at (0, 4) is 1 from the turned point (0, 3), inside the radius of 1.5.
            Thing("Well", 0, 4, "well");
            var seeker = Seeker(90);

            Host.Run(0.1f);
            Assert.Equal("found", seeker.LevelObject.CurrentStateName);
        }

        [Fact]
        public void WaypointSeeker_ReportsNotFoundIgnoresOtherTagsAndFindsASpawnedWell()
        {
            Host.Reset();
            Scene.Level(new LimitedResourceValue[0]);
            var events = Scene.Listen((WaypointSeekerComponentEvent e) => e.EventSubtype);
            // At angle 0 the point is (3, 0). FarWell at (0, 3) is about 4.24 away, and the rock
            // lying exactly at the point has the wrong tag.
            Thing("FarWell", 0, 3, "well");
            var rock = Thing("Rock", 3, 0, "rock");
            var seeker = Seeker(0);
            var wellPrefab = Thing("Well", 4, 0, "well", prefab: true);

            Host.Run(0.1f);
            // Changing the rock's state between runs adds nothing: the list still holds a single
            // WaypointNotFound.
            rock.GetComponent<LevelObject>().CurrentStateName = "busy";
            Host.Run(0.1f);
            Assert.Equal(new[] {WaypointSeekerComponentEventType.WaypointNotFound}, events);
            // The copy keeps the prefab's position (4, 0), 1 from the point, so the seeker reports
            // WaypointFound and its transition moves it to "found".
            Object.Instantiate(wellPrefab);
            Host.Run(0.1f);
            Assert.Equal(new[] {WaypointSeekerComponentEventType.WaypointNotFound, WaypointSeekerComponentEventType.WaypointFound}, events);
            Assert.Equal("found", seeker.LevelObject.CurrentStateName);
        }
    }
}
