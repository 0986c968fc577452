/*
 * Drives level object states through the trigger kinds that move them, and checks the resulting
 * state names, replacements, destruction and level conditions. Each test resets the host, builds
 * assets and inactive units with Scene, and sets their serialized fields by path. It then
 * activates the objects and advances frames or time. Transition writes one state transition as
 * path and value pairs, Roads lays a two-vertex navigation graph, and Reaches makes a resource
 * threshold trigger. A transition to an empty state name makes the object remove itself.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.Bonuses;
using Belmera.Game.Level;
using Belmera.Game.LevelObject.Components.Health;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using UnityEngine;
using Xunit;

namespace Belmera.Tests
{
    public class LevelObjectTests
    {
        /// <summary>Fields of transition t of state i: its trigger and one outcome, the target state.</summary>
        private static object[] Transition(int i, int t, Object trigger, string target, params object[] fields)
        {
            // For i 1 and t 0 the prefix is "_states[1]._stateTransitions[0].", and the outcome
            // fields sit under its "_states[0].", the transition's first outcome.
            var path = $"_states[{i}]._stateTransitions[{t}].";
            // Extra fields come in name, value pairs: even positions get the outcome prefix and
            // odd ones pass through, so "_targetLevelObject", stump becomes the prefixed path
            // followed by stump.
            return new object[] {path + "_trigger", trigger, path + "_states[0]._targetStateName", target}
                .Concat(fields.Select((f, n) => n % 2 == 0 ? path + "_states[0]." + f : f)).ToArray();
        }

        private static void Roads()
        {
            // One edge joins vertex 0 at (0,0) to vertex 1 at (10,0), and its length is set to
            // their distance of 10.
            Scene.Make<NavGraph>("Roads", "_vertices", new[] {new Vector2(0, 0), new Vector2(10, 0)}, "_edges[0]._vertex2", 1, "_edges[0]._length", 10f);
        }

        private static ResourceValueTrigger Reaches(Resource resource, float value)
        {
            // The value is part of the asset name so that two thresholds on one resource get
            // distinct assets.
            return Scene.Asset<ResourceValueTrigger>("Reaches" + value, "_resource", resource,
                "_resourceCount._comparison", "GreaterOrEqual", "_resourceCount._value", value);
        }

        [Fact]
        public void States_AnimationTransitionReplaceAndDestroy()
        {
            Host.Reset();
            var wood = Scene.Asset<Resource>("Wood");
            var level = Scene.Level(new[] {Scene.Value(wood, 0)});
            var stump = Host.CreatePrefab("Stump");
            // The stump prefab's one state removes the object once wood reaches 10.
            Scene.Set(Scene.Add<LevelObject>(stump, "_states[0]._name", "stump"), Transition(0, 0, Reaches(wood, 10), ""));

            var treeObject = Scene.Object("Tree", 2);
            var animator = treeObject.AddComponent<Animator>();
            animator.AddState("Idle", 1f, true);
            animator.AddState("Sprout", 1f, false);
            animator.AddState("Grown", 1f, true);
            // Not Scene.Unit: the animator is to come before the level object.
            var tree = Scene.Add<LevelObject>(treeObject, "_currentStateName", "sprout", "_tagCollection._tags", new List<string> {"tree"},
                "_states[0]._name", "sprout", "_states[1]._name", "grown",
                "_states[0]._animatorStateName", "Sprout", "_states[1]._animatorStateName", "Grown");
            // Sprout is added without looping, so its end raises AnimationEnd on the owner and
            // moves the tree to grown.
            Scene.Set(tree, Transition(0, 0, Scene.Trigger<LevelObjectTrigger>(LevelObjectEventType.AnimationEnd, "_targetType", TriggerWithLevelObjectType.TriggerOwner), "grown"));
            // At wood 5 the tree is replaced by the stump prefab, offset by (1,0,0): from x 2 the
            // stump lands at x 3.
            Scene.Set(tree, Transition(1, 0, Reaches(wood, 5), "stump", "_targetLevelObject", stump, "_transformOffset", new Vector3(1, 0, 0)));
            treeObject.SetActive(true);

            Host.Frame();
            Assert.Equal("sprout", tree.CurrentState.Name);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Sprout"));
            // 1.1 s passes the 1 s Sprout animation, so the transition has fired.
            Host.Run(1.1f);
            Assert.Equal("grown", tree.CurrentStateName);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Grown"));
            // Turning the object off and on must keep the animator on the current state's Grown
            // rather than going back to Sprout.
            treeObject.SetActive(false);
            treeObject.SetActive(true);
            Host.Frame();
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Grown"));

            // Wood goes from 0 to 5, meeting the tree's threshold but not the stump's 10.
            level.ModifyResourceCount(wood, 5);
            Host.Frame();
            // A destroyed Unity object compares as false.
            Assert.False(tree);
            var replacement = Object.FindObjectOfType<LevelObject>();
            Assert.Equal("stump", replacement.CurrentStateName);
            Assert.Equal(new Vector3(3, 0, 0), replacement.transform.position);
            Assert.Contains(replacement, level.LevelObjects);
            // The total is now 10, so the stump's transition to an empty name removes it, and the
            // level's list is left empty.
            level.ModifyResourceCount(wood, 5);
            Host.Frame();
            Assert.False(replacement);
            Assert.Empty(level.LevelObjects);
        }

        [Fact]
        public void GetStateNameAfterTask_PicksTheTransitionOfTheTask()
        {
            Host.Reset();
            Scene.Level(new LimitedResourceValue[0]);
            var plow = Scene.Asset<Task>("Plow");
            var sow = Scene.Asset<Task>("Sow");
            // Unit takes a name, x, tags, then state names; the field starts in its first state,
            // "field".
            var field = Scene.Unit("Field", 0, "field", "field", "plowed");
            Scene.Set(field, "_states[0]._tasks", new List<Task> {plow, sow});
            Scene.Set(field, Transition(0, 0, Scene.Trigger<TaskTrigger>(TaskManagerEventType.TaskComplete, "_tasks", new List<Task> {plow}), "plowed"));
            // "sown" is not one of the object's states, yet the lookup returns it as the target
            // all the same.
            Scene.Set(field, Transition(0, 1, Scene.Trigger<TaskTrigger>(TaskManagerEventType.TaskComplete, "_tasks", new List<Task> {sow}), "sown"));
            // This trigger lists no tasks, and the last assertion expects it to answer for sow as
            // well.
            Scene.Set(field, Transition(1, 0, Scene.Trigger<TaskTrigger>(TaskManagerEventType.TaskComplete), "field"));
            field.gameObject.SetActive(true);
            Host.Frame();

            // Called without arguments on a field in state "field", the answer is "plowed", the
            // first transition's target.
            Assert.Equal("plowed", field.GetStateNameAfterTask());
            Assert.Equal("sown", field.GetStateNameAfterTask("field", sow));
            // A task that no transition of the state lists gives null.
            Assert.Null(field.GetStateNameAfterTask("field", Scene.Asset<Task>("Harvest")));
            Assert.Equal("field", field.GetStateNameAfterTask("plowed", sow));
        }

        [Fact]
        public void Triggers_CountTaggedObjectsEnteringAState()
        {
            Host.Reset();
            var builtHouses = Scene.Trigger<LevelObjectStateTrigger>(LevelObjectEventType.StateChanged, "_neededCount", 2,
                "_targetType", TriggerWithLevelObjectType.LevelObjectWithTags, "_targetTags._tags", new List<string> {"house"},
                "_targetLevelObjectState._levelObjectStateNames", new List<string> {"built"});
            var level = Scene.Level(new LimitedResourceValue[0], "_winConditions[0]._trigger", builtHouses);
            // Two units tagged house at x 0 and 1 and a shed at x 2, each starting at "site" with
            // a "built" state.
            var objects = new[] {"house", "house", "shed"}.Select((tag, i) => Scene.Unit(tag + i, i, tag, "site", "built")).ToArray();
            foreach (var o in objects) o.gameObject.SetActive(true);
            Host.Frame();
            var condition = level.LevelConfig.WinConditions.First();

            // The shed enters built but lacks the house tag, so it does not count.
            objects[2].CurrentStateName = "built";
            objects[0].CurrentStateName = "built";
            // Setting the same state again is not a second entry: the count stays 1.
            objects[0].CurrentStateName = "built";
            // Disabling a house that already counted does not lower the count.
            objects[0].gameObject.SetActive(false);
            Assert.Equal(1, condition.CurrentCount);
            Assert.False(level.Complete);
            objects[1].CurrentStateName = "built";
            Assert.Equal(2, condition.CurrentCount);
            // With its only win condition met, the level completes.
            Assert.True(level.Complete);
        }

        [Fact]
        public void Triggers_StateExitAndObjectCount()
        {
            Host.Reset();
            // Counts objects leaving "built" rather than entering it; two are needed.
            var leftBuilt = Scene.Trigger<LevelObjectStateTrigger>(LevelObjectEventType.StateChanged, "_onExitFromThatStates", true, "_neededCount", 2,
                "_targetLevelObjectState._levelObjectStateNames", new List<string> {"built"});
            // Checked when an object is disabled, and done once no object tagged house is counted.
            var noHouses = Scene.Trigger<LevelObjectsCountTrigger>(LevelObjectEventType.Disabled, "_tagCollection._tags", new List<string> {"house"},
                "_levelObjectCount._comparison", "Equal", "_levelObjectCount._value", 0f);
            var level = Scene.Level(new LimitedResourceValue[0], "_dialogs[0]._trigger", leftBuilt, "_dialogs[1]._trigger", noHouses);
            var houses = new[] {Scene.Unit("House1", 0, "house", "built", "ruin"), Scene.Unit("House2", 0, "house", "site", "built")};
            var shed = Scene.Unit("Shed", 0, "shed", "site");
            // Its own trigger in exit mode waits for the tower to leave "built".
            var tower = Scene.Unit("Tower", 0, "", "built", "ruin");
            Scene.Set(tower, Transition(0, 0, Scene.Trigger<LevelObjectStateTrigger>(LevelObjectEventType.StateChanged, "_onExitFromThatStates", true,
                "_targetType", TriggerWithLevelObjectType.TriggerOwner, "_targetLevelObjectState._levelObjectStateNames", new List<string> {"built"}), "ruin"));
            foreach (var o in houses.Append(shed).Append(tower)) o.gameObject.SetActive(true);
            Host.Frame();
            Assert.Equal("built", tower.CurrentStateName);
            var conditions = level.LevelConfig.Dialogs.ToArray();

            // Entering built does not count for an exit trigger.
            houses[1].CurrentStateName = "built";
            Assert.Equal(0, conditions[0].CurrentCount);
            // House1 leaves built for ruin, which is the first exit.
            houses[0].CurrentStateName = "ruin";
            Assert.Equal(1, conditions[0].CurrentCount);
            Object.Destroy(houses[0].gameObject);
            shed.gameObject.SetActive(false);
            Host.Frame();
            // House1 is destroyed and the shed disabled, but House2 is still active, so the house
            // count is not yet 0.
            Assert.False(conditions[1].IsComplete);
            houses[1].gameObject.SetActive(false);
            Assert.True(conditions[1].IsComplete);
            // House2 was disabled while in built, and the test expects that to count as the second
            // exit.
            Assert.True(conditions[0].IsComplete);
        }

        [Fact]
        public void Triggers_BonusesAndOwnComponentValues()
        {
            Host.Reset();
            var rain = Scene.Asset<LevelTimeSpeedBonus>("Rain", "_type", BonusType.Endless);
            // Dialog 0 waits for Rain to activate; dialog 1 needs any two deactivations.
            var level = Scene.Level(new LimitedResourceValue[0],
                "_dialogs[0]._trigger", Scene.Trigger<BonusTrigger>(BonusEventType.Activated, "_possibleBonuses", new List<Bonus> {rain}),
                "_dialogs[1]._trigger", Scene.Trigger<BonusTrigger>(BonusEventType.Deactivated, "_neededCount", 2));
            // One trigger asset is shared by both walls; with TriggerOwner, each wall reacts only
            // to its own health.
            var noHealth = Scene.Trigger<HealthComponentTrigger>(HealthComponentEventType.HealthChanged, "_targetType", TriggerWithLevelObjectType.TriggerOwner,
                "_healthValue._comparison", "LessOrEqual", "_healthValue._value", 0f);
            var walls = new[] {0f, 3f}.Select(x =>
            {
                var wall = Scene.Unit("Wall" + x, x, "wall", "standing");
                Scene.Set(wall, Transition(0, 0, noHealth, ""));
                // With maximum health 2 and click damage 1, two clicks bring a wall to 0, and its
                // transition to an empty name removes it.
                Scene.Add<HealthComponent>(wall.gameObject, Scene.State(0, "standing", "_stateType", HealthComponentStateType.DamagedByClick,
                    "_maximumHealth", 2f, "_clickDamage", 1f));
                wall.gameObject.AddComponent<PolygonCollider2D>();
                wall.gameObject.SetActive(true);
                return wall;
            }).ToArray();
            Host.Frame();

            var sun = Scene.Asset<LevelTimeSpeedBonus>("Sun", "_type", BonusType.Endless);
            sun.Activate();
            sun.Deactivate();
            // Sun is not among the possible bonuses, but its deactivation already counts as 1 of
            // the 2 for dialog 1.
            Assert.False(level.LevelConfig.Dialogs.First().IsComplete);
            rain.Activate();
            rain.Deactivate();
            // Rain's activation completes dialog 0, and its deactivation is the second one for
            // dialog 1.
            Assert.True(level.LevelConfig.Dialogs.All(d => d.IsComplete));

            for (var i = 0; i < 2; i++)
            {
                Scene.Click(walls[0]);
                // Clicking the first wall must leave the second one, at x 3, untouched.
                Assert.True(walls[1]);
            }
            Assert.False(walls[0]);
        }

        [Fact]
        public void Triggers_RoadReachabilityOfTheOwner()
        {
            Host.Reset();
            Scene.Level(new LimitedResourceValue[0]);
            Roads();
            // The goal well sits at x 8 beyond an obstacle rock at x 4, both on the road from 0 to
            // 10; the carts stand at x 1.
            Scene.Add<NavGraphPoint>(Scene.Object("Well", 8, tag: "Goal"), "_radius", 0.5f).gameObject.SetActive(true);
            var rock = Scene.Add<NavGraphPoint>(Scene.Object("Rock", 4), "_radius", 0.5f, "_obstacle", true);
            rock.gameObject.SetActive(true);
            var carts = new[] {"Goal", "Nowhere"}.Select(tag =>
            {
                // One cart seeks points tagged Goal; the other seeks a tag that no point has.
                var cart = Scene.Unit("Cart" + tag, 1, "cart", "stuck", "free");
                Scene.Set(cart, Transition(0, 0, Scene.Trigger<NavGraphAgentTrigger>(NavGraphEventType.BlockersUpdated,
                    "_targetType", TriggerWithLevelObjectType.TriggerOwner, "_targetPointTag", tag), "free"));
                cart.gameObject.AddComponent<NavGraphAgent>();
                cart.gameObject.SetActive(true);
                return cart;
            }).ToArray();
            Host.Frame();
            Assert.Equal("stuck", carts[0].CurrentStateName);

            // Disabling the rock is expected to update blockers at once, with no frame: the Goal
            // cart can now reach the well and goes free, while the other cart still has nowhere to
            // go.
            rock.gameObject.SetActive(false);
            Assert.Equal("free", carts[0].CurrentStateName);
            Assert.Equal("stuck", carts[1].CurrentStateName);
            // Forced back to stuck, the cart is expected to go free again after one frame, with no
            // further blocker change.
            carts[0].CurrentStateName = "stuck";
            Host.Frame();
            Assert.Equal("free", carts[0].CurrentStateName);
        }

        [Fact]
        public void Triggers_TaskAvailableAndTaskComplete()
        {
            Host.Reset();
            var wood = Scene.Asset<Resource>("Wood");
            var harvest = Scene.Asset<Task>("Harvest", "_taskCostsNew[0]._resource", wood, "_taskCostsNew[0]._resourceCount", 5);
            // The trigger links the harvest task, which costs 5 wood, with field tags and the Base
            // tag. The test sees it complete only with the wood in hand and the field active.
            var available = Scene.Asset<TaskAvailableTrigger>("Available", "_targetLevelObjectTags._tags", new List<string> {"field"},
                "_task", harvest, "_baseTag", "Base");
            var level = Scene.Level(new[] {Scene.Value(wood, 0)}, "_dialogs[0]._trigger", available);
            Roads();
            Scene.Add<NavGraphPoint>(Scene.Object("Base", 0, tag: "Base"), "_radius", 0.5f).gameObject.SetActive(true);
            var spot = Scene.Add<NavGraphPoint>(Scene.Object("Spot", 5), "_radius", 0.5f);
            spot.gameObject.SetActive(true);
            var field = Scene.Unit("Field", 5, "field", "growing", "ripe");
            Scene.Set(field, "_states[0]._tasks", new List<Task> {harvest});
            Scene.Set(field, Transition(0, 0, Scene.Trigger<TaskTrigger>(TaskManagerEventType.TaskComplete,
                "_targetType", TriggerWithLevelObjectType.TriggerOwner, "_tasks", new List<Task> {harvest}), "ripe"));
            Scene.Add<WorkComponent>(field.gameObject, Scene.State(0, "growing", "_stateType", WorkStateType.WorkStartsWithoutWorkers, "_workTime", 1f));
            // Sets the component's work points right after creation, to the road point at x 5.
            Host.Set(field.GetComponent<WorkComponent>(), "_workPoints", new[] {spot});
            field.gameObject.AddComponent<PolygonCollider2D>();
            Host.Frame();
            level.ModifyResourceCount(wood, 5);
            // The wood is there, but the field is still inactive, so the task is not yet
            // available.
            Assert.False(level.LevelConfig.Dialogs.First().IsComplete);
            field.gameObject.SetActive(true);
            Host.Frame();
            Assert.True(level.LevelConfig.Dialogs.First().IsComplete);

            Scene.Click(field);
            // Clicking starts harvest and spends its 5 wood at once; the field stays growing while
            // the work runs.
            Assert.Equal(0f, level.GetResourceCount(wood));
            Assert.Equal("growing", field.CurrentStateName);
            // 1.5 s passes the 1 s work time, so the task completes and the owner's TaskComplete
            // transition moves the field to ripe.
            Host.Run(1.5f);
            Assert.Equal("ripe", field.CurrentStateName);
        }

        [Fact]
        public void States_ReenteredLoopingOrUnknown()
        {
            Host.Reset();
            var level = Scene.Level(new LimitedResourceValue[0]);
            var gate = Scene.Unit("Gate", 0, "gate", "closed", "open");
            // Swing loops every 0.5 s, so over 2 s it never raises AnimationEnd.
            gate.gameObject.AddComponent<Animator>().AddState("Swing", 0.5f, true);
            Scene.Set(gate, "_states[0]._animatorStateName", "Swing");
            Scene.Set(gate, Transition(0, 0, Scene.Trigger<LevelTrigger>(LevelEventType.LevelPaused), "open"));
            Scene.Set(gate, Transition(1, 0, Scene.Trigger<LevelTrigger>(LevelEventType.LevelUnPaused), "closed"));
            var lost = Scene.Unit("Lost", 0, "gate", "nowhere");
            // Renaming the only state to "here" leaves the starting name "nowhere" without a
            // matching state.
            Host.Set(lost, "_states[0]._name", "here");
            var events = Scene.Listen<LevelObjectEvent>();
            gate.gameObject.SetActive(true);
            lost.gameObject.SetActive(true);
            Host.Run(2f);
            // An unknown current state name gives a null state.
            Assert.Null(lost.CurrentState);
            Assert.DoesNotContain(events, e => e.EventSubtype == LevelObjectEventType.AnimationEnd);

            var states = new List<string>();
            // Each pause and unpause moves the gate, so a state is left and entered again in every
            // cycle.
            for (var i = 0; i < 2; i++)
            {
                level.Paused = true;
                states.Add(gate.CurrentStateName);
                level.Paused = false;
                states.Add(gate.CurrentStateName);
            }
            Assert.Equal(new[] {"open", "closed", "open", "closed"}, states);
        }
    }
}
