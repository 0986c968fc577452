/*
 * Tests the area components and the per-state components they act on. Every test calls Host.Reset
 * and then builds its own scene. The number given to Scene.Unit is used as the object's x
 * position, so whether an object lies in an area depends on its distance from the area object
 * compared with the area radius. Host.Frame moves time on by one frame and Host.Run by a span of
 * seconds, after which the asserts check health, visibility, task costs or resource limits.
 * Setting CurrentStateName checks what each component does when its object leaves the configured
 * state.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Common.Areas;
using Belmera.Game.LevelObject.Components.Health;
using Belmera.Game.LevelObject.Components.HealthArea;
using Belmera.Game.LevelObject.Components.LevelResourceLimitModifier;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.TaskCostModifier;
using Belmera.Game.LevelObject.Components.TaskCostModifierArea;
using Belmera.Game.LevelObject.Components.Visibility;
using Belmera.Game.LevelObject.Components.VisibilityArea;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using UnityEngine;
using Xunit;

namespace Belmera.Tests
{
    public class AreaTests
    {
        /// <summary>Area state fields: type, affected tag and one circle around the area object.</summary>
        private static object[] AreaState(int i, string levelObjectState, AbstractAreaComponentStateType type,
            string tag, float radius, params object[] fields)
        {
            // The arguments after the state name are name-value pairs, and a field path carries an
            // index where a list entry is meant. A caller's extra pairs are appended after the
            // three common ones: state type, affected tag and the radius of the first area.
            return Scene.State(i, levelObjectState, new object[]
            {
                "_stateType", type, "_affectedObjectsTags._tags", new List<string> {tag},
                "_areas[0]._areaRadius", radius
            }.Concat(fields).ToArray());
        }

        /// <summary>
        /// Near at x 1 lies inside Source's 2-unit area and Far at x 5 does not. A click takes 30
        /// from 100, which gives 70. Running 1.01 seconds goes just past the 1-second interval, so
        /// one tick of -10 lands and gives 60. Far keeps 100.
        /// </summary>
        [Fact]
        public void HealthClickDamageAndHealthArea()
        {
            Host.Reset();
            var level = Scene.Level(new LimitedResourceValue[0]);
            var near = Scene.Unit("Near", 1, "unit", "idle");
            var nearHealth = Scene.Add<HealthComponent>(near.gameObject, Scene.State(0, "idle",
                "_stateType", HealthComponentStateType.DamagedByClick, "_maximumHealth", 100f, "_clickDamage", 30f));
            near.gameObject.AddComponent<PolygonCollider2D>();
            var far = Scene.Unit("Far", 5, "unit", "idle");
            var farHealth = Scene.Add<HealthComponent>(far.gameObject, Scene.State(0, "idle", "_maximumHealth", 100f));
            var source = Scene.Unit("Source", 0, "area", "on");
            Scene.Add<HealthAreaComponent>(source.gameObject, AreaState(0, "on",
                AbstractAreaComponentStateType.ObjectsInArea, "unit", 2f, "_healthModifier", -10f, "_timeInterval", 1f));
            foreach (var o in new[] {near, far, source}) o.gameObject.SetActive(true);
            level.Started = true;

            Host.Frame();
            Scene.Click(nearHealth, hover: true);
            Assert.Equal(70f, nearHealth.CurrentHealth);
            Host.Run(1.01f);
            Assert.Equal(60f, nearHealth.CurrentHealth);
            Assert.Equal(100f, farHealth.CurrentHealth);
        }

        /// <summary>
        /// The walker starts at x 1, inside the hide area of radius 2, and moves at speed 2 along
        /// the road from 0 to 10 towards the Goal point at x 8. After two frames it is expected
        /// hidden. After one more second it is past x 2.5, outside the area, and expected shown.
        /// </summary>
        [Fact]
        public void Visibility_RunnerWalkingOutOfHideAreaIsShown()
        {
            Host.Reset();
            Scene.Level(new LimitedResourceValue[0]);
            Scene.Make<NavGraph>("Roads", "_vertices", new[] {new Vector2(0, 0), new Vector2(10, 0)},
                "_edges[0]._vertex2", 1, "_edges[0]._length", 10f);
            // The Goal tag on this point is what the runner's TaggedWaypoint state looks for
            // through _targetWaypointTag.
            Scene.Add<NavGraphPoint>(Scene.Object("Well", 8, tag: "Goal"), "_radius", 0.5f).gameObject.SetActive(true);
            var fog = Scene.Unit("Fog", 0, "area", "on");
            Scene.Add<VisibilityAreaComponent>(fog.gameObject, AreaState(0, "on",
                AbstractAreaComponentStateType.ObjectsInArea, "unit", 2f, "_visibilityAreaEffect", VisibilityAreaEffect.Hide));
            var walker = Scene.Unit("Walker", 1, "unit", "walk");
            var visibility = Scene.Add<VisibilityComponent>(walker.gameObject, Scene.State(0, "walk"));
            Scene.Add<RunnerComponent>(walker.gameObject, "_speedParameters[0]._speed", 2f);
            Scene.Set(walker.GetComponent<RunnerComponent>(), Scene.State(0, "walk",
                "_stateType", RunnerStateType.TaggedWaypoint, "_targetWaypointTag", "Goal"));
            fog.gameObject.SetActive(true);
            walker.gameObject.SetActive(true);

            Host.Frame();
            Host.Frame();
            Assert.False(visibility.Visible);
            Host.Run(1f);
            Assert.True(walker.transform.position.x > 2.5f);
            Assert.True(visibility.Visible);
        }

        /// <summary>
        /// In weak the maximum is 50 and a click does 30, so two clicks give 20 and then 0, not
        /// -10. Entering sturdy refills health to that state's 80. A click there does nothing
        /// because sturdy has no DamagedByClick type. Stump has no entry, so Modify leaves 80 and
        /// the maximum reads 0.
        /// </summary>
        [Fact]
        public void Health_ClampsRefillsPerStateAndTakesClicksOnlyWhenDamagedByClick()
        {
            Host.Reset();
            Scene.Level(new LimitedResourceValue[0]);
            var tree = Scene.Unit("Tree", 0, "tree", "weak", "sturdy", "stump");
            var health = Scene.Add<HealthComponent>(tree.gameObject,
                Scene.State(0, "weak", "_stateType", HealthComponentStateType.DamagedByClick, "_maximumHealth", 50f, "_clickDamage", 30f));
            // Index 1 gives the health a second state entry, for sturdy, beside the weak entry at
            // index 0.
            Scene.Set(health, Scene.State(1, "sturdy", "_maximumHealth", 80f, "_clickDamage", 30f));
            tree.gameObject.AddComponent<PolygonCollider2D>();
            tree.gameObject.SetActive(true);
            Host.Frame();

            Scene.Click(health, hover: true);
            Scene.Click(health, hover: true);
            Assert.Equal(0f, health.CurrentHealth);
            tree.CurrentStateName = "sturdy";
            Assert.Equal(80f, health.CurrentHealth);
            Scene.Click(health, hover: true);
            Assert.Equal(80f, health.CurrentHealth);
            tree.CurrentStateName = "stump";
            health.Modify(-10);
            Assert.Equal(80f, health.CurrentHealth);
            Assert.Equal(0f, health.MaximumHealth);
        }

        /// <summary>
        /// The outside-type area hits only objects outside radius 2 that carry the unit tag. Near
        /// at x 1 is inside and Rock at x 6 is tagged rock, so only Far is hit. With a 0.5-second
        /// interval, 1.01 seconds give two ticks of -10, taking Far from 100 to 80, and
        /// ModifyTimesCounter reads 2. After Swamp turns off, another second leaves Far at 80.
        /// </summary>
        [Fact]
        public void HealthArea_OutsideTypeSkipsOtherTagsAndStopsWithItsState()
        {
            Host.Reset();
            Scene.Level(new LimitedResourceValue[0]);
            var healths = new List<HealthComponent>();
            foreach (var (name, x, tag) in new[] {("Near", 1f, "unit"), ("Far", 5f, "unit"), ("Rock", 6f, "rock")})
            {
                var unit = Scene.Unit(name, x, tag, "idle");
                healths.Add(Scene.Add<HealthComponent>(unit.gameObject, Scene.State(0, "idle", "_maximumHealth", 100f)));
                unit.gameObject.SetActive(true);
            }
            var swamp = Scene.Unit("Swamp", 0, "area", "on", "off");
            var area = Scene.Add<HealthAreaComponent>(swamp.gameObject, AreaState(0, "on",
                AbstractAreaComponentStateType.AllObjectsOutsideArea, "unit", 2f, "_healthModifier", -10f, "_timeInterval", 0.5f));
            swamp.gameObject.SetActive(true);

            Host.Run(1.01f);
            Assert.Equal(2, area.ModifyTimesCounter);
            Assert.Equal(new[] {100f, 80f, 100f}, healths.Select(h => h.CurrentHealth));
            swamp.CurrentStateName = "off";
            Host.Run(1f);
            Assert.Equal(80f, healths[1].CurrentHealth);
        }

        /// <summary>
        /// Inside at x 1 is within radius 2 of Fog, while Outside at x 4 is not. The recorded
        /// events hold a single Hide, so the object that stays visible raises no Show event.
        /// </summary>
        [Fact]
        public void VisibilityAreaHidesObjectsInside()
        {
            Host.Reset();
            Scene.Level(new LimitedResourceValue[0]);
            // events receives the EventSubtype of each VisibilityComponentEvent, as the assert on
            // it shows.
            var events = Scene.Listen((VisibilityComponentEvent e) => e.EventSubtype);
            var fog = Scene.Unit("Fog", 0, "area", "on");
            Scene.Add<VisibilityAreaComponent>(fog.gameObject, AreaState(0, "on",
                AbstractAreaComponentStateType.ObjectsInArea, "unit", 2f, "_visibilityAreaEffect", VisibilityAreaEffect.Hide));
            var inside = Scene.Unit("Inside", 1, "unit", "idle");
            var insideVisibility = Scene.Add<VisibilityComponent>(inside.gameObject, Scene.State(0, "idle"));
            var outside = Scene.Unit("Outside", 4, "unit", "idle");
            var outsideVisibility = Scene.Add<VisibilityComponent>(outside.gameObject, Scene.State(0, "idle"));
            foreach (var o in new[] {fog, inside, outside}) o.gameObject.SetActive(true);

            Host.Run(0.1f);
            Assert.False(insideVisibility.Visible);
            Assert.True(outsideVisibility.Visible);
            Assert.Equal(new[] {VisibilityComponentEventType.Hide}, events);
        }

        /// <summary>
        /// Lit at x -1 is 1 away from Fog (hide, radius 3) and 1 away from Torch (show, radius 2),
        /// so it is in both and stays visible: show wins. Late is added after the areas have run,
        /// at x 1. It is inside Fog but 3 away from Torch, so it is hidden. Turning Fog off shows
        /// Late at once, with no frame in between.
        /// </summary>
        [Fact]
        public void Visibility_ShowOutweighsHideLateObjectsCountAndLeavingStateShows()
        {
            Host.Reset();
            Scene.Level(new LimitedResourceValue[0]);
            var fog = Scene.Unit("Fog", 0, "area", "on", "off");
            Scene.Add<VisibilityAreaComponent>(fog.gameObject, AreaState(0, "on",
                AbstractAreaComponentStateType.ObjectsInArea, "unit", 3f, "_visibilityAreaEffect", VisibilityAreaEffect.Hide));
            var torch = Scene.Unit("Torch", -2, "light", "lit");
            Scene.Add<VisibilityAreaComponent>(torch.gameObject, AreaState(0, "lit",
                AbstractAreaComponentStateType.ObjectsInArea, "unit", 2f, "_visibilityAreaEffect", VisibilityAreaEffect.Show));
            var lit = Scene.Unit("Lit", -1, "unit", "idle");
            var litVisibility = Scene.Add<VisibilityComponent>(lit.gameObject, Scene.State(0, "idle"));
            foreach (var o in new[] {fog, torch, lit}) o.gameObject.SetActive(true);
            Host.Run(0.1f);

            var late = Scene.Unit("Late", 1, "unit", "idle");
            var lateVisibility = Scene.Add<VisibilityComponent>(late.gameObject, Scene.State(0, "idle"));
            late.gameObject.SetActive(true);
            Host.Run(0.1f);
            Assert.True(litVisibility.Visible);
            Assert.False(lateVisibility.Visible);
            fog.CurrentStateName = "off";
            Assert.True(lateVisibility.Visible);
        }

        /// <summary>
        /// The level holds 10 gold and 3 wood, and Build costs 2 gold. Toll adds 5 wood to site
        /// objects within 2. Inside at x 1 therefore needs 2 gold and 5 wood, and with only 3 wood
        /// it cannot take the task. Outside at x 5 needs only the 2 gold.
        /// </summary>
        [Fact]
        public void TaskCostAreaAddsCostsToObjectsInside()
        {
            Host.Reset();
            var gold = Scene.Asset<Resource>("Gold");
            var wood = Scene.Asset<Resource>("Wood");
            Scene.Level(new[] {Scene.Value(gold, 10), Scene.Value(wood, 3)});
            var task = Scene.Asset<Task>("Build", "_taskCostsNew[0]._resource", gold, "_taskCostsNew[0]._resourceCount", 2);
            var toll = Scene.Unit("Toll", 0, "area", "on", "off");
            Scene.Add<TaskCostModifierAreaComponent>(toll.gameObject, AreaState(0, "on", AbstractAreaComponentStateType.ObjectsInArea,
                "site", 2f, "_additionalCosts[0]._resource", wood, "_additionalCosts[0]._resourceCount", 5));
            var sites = new[] {Scene.Unit("Inside", 1, "site", "idle"), Scene.Unit("Outside", 5, "site", "idle")};
            foreach (var site in sites) Scene.Add<TaskCostModifierComponent>(site.gameObject, Scene.State(0, "idle"));
            foreach (var o in sites.Append(toll)) o.gameObject.SetActive(true);
            Host.Run(0.1f);

            Assert.Equal(new[] {(gold, 2), (wood, 5)}, task.GetCurrentCosts(sites[0]).Select(c => (c.Resource, c.ResourceCount)));
            Assert.False(task.IsTaskAvailable(sites[0]));
            Assert.Equal(new[] {(gold, 2)}, task.GetCurrentCosts(sites[1]).Select(c => (c.Resource, c.ResourceCount)));
            Assert.True(task.IsTaskAvailable(sites[1]));
            // A second area over the same site keeps its own costs when the first one turns off.
            var gate = Scene.Unit("Gate", 0, "area", "on");
            // Gate adds 1 gold over the same spot. Once Toll is off, Inside lists 2 gold and 1
            // gold as separate entries rather than a merged 3. The total of 3 gold is covered by
            // the 10 gold, so the task is available.
            Scene.Add<TaskCostModifierAreaComponent>(gate.gameObject, AreaState(0, "on", AbstractAreaComponentStateType.ObjectsInArea,
                "site", 2f, "_additionalCosts[0]._resource", gold, "_additionalCosts[0]._resourceCount", 1));
            gate.gameObject.SetActive(true);
            Host.Run(0.1f);
            toll.CurrentStateName = "off";
            Assert.True(task.IsTaskAvailable(sites[0]));
            Assert.Equal(new[] {(gold, 2), (gold, 1)}, task.GetCurrentCosts(sites[0]).Select(c => (c.Resource, c.ResourceCount)));
        }

        /// <summary>
        /// Gold starts with a count of 80 and a limit of 100. While Store is built, its modifier
        /// adds 50, which gives 150. With the default state type the raise stays after Store turns
        /// to ruined.
        /// </summary>
        [Fact]
        public void ResourceLimitModifierRaisesLimitForGood()
        {
            Host.Reset();
            var gold = Scene.Asset<Resource>("Gold");
            var level = Scene.Level(new[] {Scene.Value(gold, 80, 100)});
            var store = Scene.Unit("Store", 0, "store", "built", "ruined");
            Scene.Add<LevelResourceLimitModifierComponent>(store.gameObject, Scene.State(0, "built",
                "_resourceLimitsModifiers[0]._resource", gold, "_resourceLimitsModifiers[0]._count", 50f));
            store.gameObject.SetActive(true);
            Host.Frame();
            Assert.Equal(150, level.GetResourceLimit(gold));
            store.CurrentStateName = "ruined";
            Assert.Equal(150, level.GetResourceLimit(gold));
        }

        /// <summary>
        /// With OnlyWhenActive, the -30 takes gold's limit from 100 to 70, and the count of 80
        /// comes down to 70 with it. Iron has no level entry, and adding 10 iron despite its +50
        /// modifier still gives 10. In dry the gold limit is back at 100, but the count stays at
        /// 70.
        /// </summary>
        [Fact]
        public void ResourceLimitModifier_OnlyWhenActiveUndoesAndUnlistedResourceStaysUnlimited()
        {
            Host.Reset();
            var gold = Scene.Asset<Resource>("Gold");
            var iron = Scene.Asset<Resource>("Iron");
            var level = Scene.Level(new[] {Scene.Value(gold, 80, 100)});
            var well = Scene.Unit("Well", 0, "well", "flooded", "dry");
            Scene.Add<LevelResourceLimitModifierComponent>(well.gameObject, Scene.State(0, "flooded",
                "_stateType", LevelResourceLimitModifierComponentStateType.OnlyWhenActive,
                "_resourceLimitsModifiers[0]._resource", gold, "_resourceLimitsModifiers[0]._count", -30f,
                "_resourceLimitsModifiers[1]._resource", iron, "_resourceLimitsModifiers[1]._count", 50f));
            well.gameObject.SetActive(true);
            Host.Frame();

            Assert.Equal((70, 70f), (level.GetResourceLimit(gold), level.GetResourceCount(gold)));
            level.ModifyResourceCount(iron, 10);
            Assert.Equal(10f, level.GetResourceCount(iron));
            well.CurrentStateName = "dry";
            Assert.Equal((100, 70f), (level.GetResourceLimit(gold), level.GetResourceCount(gold)));
        }
    }
}
