/*
 * Exercises GameLevel: its clock, pausing and time bonuses; resource counts with limits, aliases,
 * freeze bonuses and persistent storage; and win, cancel and loose conditions. It also covers
 * mouse routing to the handler under the cursor, the debug-only cheat menu and timing overlay, and
 * camera centring. Each test resets the host and builds a level with Scene.Level from starting
 * resource values and serialized condition fields. It then drives the level with resource changes,
 * simulated input and frames, and asserts on counts, level flags, GUI text or events collected
 * with Scene.Listen. Reaches, Building and Ground build the shared triggers, buildings and
 * background.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Profiles;
using Belmera.Game.Bonuses;
using Belmera.Game.Level;
using Belmera.Game.LevelObject.Components.Producer.ObjectProducer;
using Belmera.Game.Resources;
using UnityEngine;
using Xunit;
using LevelObj = Belmera.Game.LevelObject.LevelObject;

namespace Belmera.Tests
{
    public class LevelTests
    {
        [Fact]
        public void LevelFlow_StartPauseAndTimeBonuses()
        {
            Host.Reset();
            var level = Scene.Level(new LimitedResourceValue[0]);
            var events = Scene.Listen<LevelEvent>();
            Host.Run(1f);
            // One second of play starts the level, and its clock reads 1.
            Assert.True(level.Started);
            Assert.Equal(1f, level.CurrentLevelTime, 3);

            level.Paused = true;
            // While the level is paused, time scale and audio stop and the level clock does not
            // advance.
            Host.Run(1f);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(AudioListener.pause);
            Assert.Equal(1f, level.CurrentLevelTime, 3);
            level.Paused = false;
            Assert.Equal(1f, Time.timeScale);
            Assert.False(AudioListener.pause);

            Scene.Asset<LevelTimeSpeedBonus>("Speed", "_type", BonusType.Endless, "_speedModifier", 2f).Activate();
            Scene.Asset<LevelTimeSpeedBonus>("Slow", "_type", BonusType.Endless, "_speedModifier", 1.5f).Activate();
            // Speed modifiers multiply, 2 × 1.5 = 3, so one second adds 3 to the clock: 1 + 3 = 4.
            Host.Run(1f);
            Assert.Equal(4f, level.CurrentLevelTime, 3);
            Scene.Asset<LevelTimeBonus>("Time", "_type", BonusType.Endless, "_bonusTime", 2.5f).Activate();
            // A time bonus takes its seconds off the clock at once: 4 − 2.5 = 1.5.
            Assert.Equal(1.5f, level.CurrentLevelTime, 3);
            // Bonuses raise no level event of their own.
            Assert.Equal(new[] {LevelEventType.LevelStarted, LevelEventType.LevelPaused, LevelEventType.LevelUnPaused},
                events.Select(e => e.EventSubtype));
        }

        [Fact]
        public void LevelResources_ClampLimitsAliasesFreezeAndProfile()
        {
            Host.Reset();
            var wood = Scene.Asset<Resource>("Wood");
            var gold = Scene.Asset<Resource>("Gold", "_persistent", true);
            var worker = Scene.Asset<WorkerResource>("Worker");
            var builder = Scene.Asset<WorkerResource>("Builder", "_alsoCanActAs", new List<WorkerResource> {worker});
            // Value takes a resource, its starting count and its limit, so wood starts at 5 of 10.
            var level = Scene.Level(new[] {Scene.Value(wood, 5, 10), Scene.Value(worker, 1, 5), Scene.Value(builder, 0, 5)});
            var changes = Scene.Listen<ResourceValueEvent>();

            // Counts clamp to the range from 0 to the limit: 5 + 20 gives 10, and 10 − 30 gives 0.
            level.ModifyResourceCount(wood, 20);
            Assert.Equal(10f, level.GetResourceCount(wood));
            level.ModifyResourceCount(wood, -30);
            Assert.Equal(0f, level.GetResourceCount(wood));
            // Builder also acts as worker, so adding 2 builders raises worker from 1 to 3 as well.
            level.ModifyResourceCount(builder, 2);
            Assert.Equal(2f, level.GetResourceCount(builder));
            Assert.Equal(3f, level.GetResourceCount(worker));

            level.ModifyResourceCount(wood, 9);
            // Lowering the limit from 10 to 6 pulls the count of 9 down to 6.
            level.ModifyResourceLimit(wood, -4);
            Assert.Equal(6, level.GetResourceLimit(wood));
            Assert.Equal(6f, level.GetResourceCount(wood));
            // The config's starting value stays at 5 whatever happens during play.
            Assert.Equal(5f, level.LevelConfig.OnLevelResources[0].Count);

            Scene.Asset<LevelResourceFreezeBonus>("Freeze", "_type", BonusType.Endless,
                "_freezeBonusType", LevelResourceFreezeBonusType.FreezeDecrease, "_affectedResources", new List<Resource> {wood, worker}).Activate();
            // Decreases of wood are frozen, so −3 leaves 6.
            level.ModifyResourceCount(wood, -3);
            Assert.Equal(6f, level.GetResourceCount(wood));
            // Builder is not frozen and drops to 0, while the frozen worker keeps its 3.
            level.ModifyResourceCount(builder, -2);
            Assert.Equal(0f, level.GetResourceCount(builder));
            Assert.Equal(3f, level.GetResourceCount(worker));
            level.ModifyResourceLimit(wood, 4);
            // Increases still go through under FreezeDecrease: with the limit back at 10, 6 + 1 =
            // 7.
            level.ModifyResourceCount(wood, 1);
            Assert.Equal(7f, level.GetResourceCount(wood));

            level.ModifyResourceCount(gold, 7);
            level.ModifyResourceCount(gold, -2);
            Assert.Equal(5f, level.GetResourceCount(gold));
            // Gold is persistent: its 7 − 2 = 5 is also stored in the active player profile under
            // its name, and no resource value event is sent for it.
            Assert.Equal(5f, ProfileManager.Instance.GetActiveProfile<PlayerProfile>().GetPersistentResourceCount("Gold"));
            Assert.DoesNotContain(changes, e => e.Target.Resource == gold);
        }

        private static ResourceValueTrigger Reaches(Resource resource, object comparison, float value)
        {
            // The asset name joins resource, comparison and value, so each threshold gets its own
            // asset.
            return Scene.Asset<ResourceValueTrigger>(resource.name + comparison + value, "_resource", resource,
                "_resourceCount._comparison", comparison, "_resourceCount._value", value);
        }

        [Fact]
        public void WinningAndLosing_AllWinConditionsWithCancel()
        {
            Host.Reset();
            var wood = Scene.Asset<Resource>("Wood");
            var stone = Scene.Asset<Resource>("Stone");
            // Win condition 0 needs wood ≥ 10 and is cancelled by wood < 5; win condition 1 needs
            // stone ≥ 3; dialog 0 needs any wood.
            var level = Scene.Level(new[] {Scene.Value(wood, 0), Scene.Value(stone, 0)},
                "_winConditions[0]._trigger", Reaches(wood, "GreaterOrEqual", 10),
                "_winConditions[0]._cancelTrigger", Reaches(wood, "Less", 5),
                "_winConditions[1]._trigger", Reaches(stone, "GreaterOrEqual", 3),
                "_dialogs[0]._trigger", Reaches(wood, "Greater", 0));
            var conditions = Scene.Listen<LevelConditionEvent>();
            var levelEvents = Scene.Listen<LevelEvent>();
            var config = level.LevelConfig;
            Host.Frame();

            level.ModifyResourceCount(wood, 10);
            Assert.True(config.WinConditions.First().IsComplete);
            Assert.True(config.Dialogs.First().IsComplete);
            // Wood 10 − 6 = 4 falls below 5, which cancels the first win condition.
            level.ModifyResourceCount(wood, -6);
            Assert.False(config.WinConditions.First().IsComplete);
            level.ModifyResourceCount(stone, 3);
            // Stone meets the second condition, but all win conditions must hold together.
            Assert.False(level.Complete);
            level.ModifyResourceCount(wood, 6);
            // Wood back at 10 completes the first condition again, so the level completes after a
            // frame; that condition has now completed twice and been cancelled once.
            Host.Frame();
            Assert.True(level.Complete);
            Assert.Equal(new[] {LevelEventType.LevelStarted, LevelEventType.LevelComplete}, levelEvents.Select(e => e.EventSubtype));
            Assert.Equal(2, conditions.Count(e => e.EventSubtype == LevelConditionEventType.Complete && e.Target == config.WinConditions.First()));
            Assert.Single(conditions, e => e.EventSubtype == LevelConditionEventType.CancelComplete);
        }

        /// <summary>An inactive level object in one state "idle", with a 1x1 collider.</summary>
        private static LevelObj Building(string name, float x)
        {
            var levelObject = Scene.Unit(name, x, "", "idle");
            levelObject.gameObject.AddComponent<PolygonCollider2D>();
            return levelObject;
        }

        private static Background Ground()
        {
            var ground = Scene.Object("Background");
            // A 16 by 10 rectangle centred on the origin, covering both x 3 and x −3.
            Scene.Add<PolygonCollider2D>(ground, "_points", new[] {new Vector2(-8, -5), new Vector2(8, -5), new Vector2(8, 5), new Vector2(-8, 5)});
            var background = Scene.Add<Background>(ground);
            ground.SetActive(true);
            return background;
        }

        [Fact]
        public void MouseOnTheLevel_HandlerUnderCursorGetsEvents()
        {
            Host.Reset();
            Scene.Level(new LimitedResourceValue[0]);
            var background = Ground();
            var house = Building("House", 3);
            house.gameObject.SetActive(true);
            var mouse = Scene.Listen<LevelMouseEvent>();

            // At x 3 the house and the background overlap, and the house gets the events.
            Scene.MouseAt(3);
            Host.Frame();
            Host.PressMouse(0);
            Host.Frame();
            Host.ReleaseMouse(0);
            Host.Frame();
            // Moving to x −3 sends MouseOut to the house before MouseOver to the background, and
            // the press then goes to the background.
            Scene.MouseAt(-3);
            Host.PressMouse(0);
            Host.Frame();
            Assert.Equal(new (LevelMouseEventType, IOnLevelMouseHandler)[]
            {
                (LevelMouseEventType.MouseOver, house), (LevelMouseEventType.MouseDown, house), (LevelMouseEventType.MouseUp, house),
                (LevelMouseEventType.MouseOut, house), (LevelMouseEventType.MouseOver, background), (LevelMouseEventType.MouseDown, background)
            }, mouse.Select(e => (e.EventSubtype, e.Target)));
        }

        [Fact]
        public void Cheats_MenuKeysAndSpeed()
        {
            Host.Reset();
            var wood = Scene.Asset<Resource>("Wood");
            var stone = Scene.Asset<Resource>("Stone");
            var food = Scene.Asset<Resource>("Food");
            // Only Wood and Stone are named for cheats, so the menu shows no Food row and the
            // cheat keys leave Food at 0.
            var level = Scene.Level(new[] {Scene.Value(wood, 0, 5000), Scene.Value(stone, 0, 5000), Scene.Value(food, 0, 5000)},
                "_cheatResourcesNames", new List<string> {"Wood", "Stone"});
            Host.Frame();

            // W opens the cheat menu once the key is released.
            Host.ReleaseKey(KeyCode.W);
            Host.Frame();
            Assert.Contains("Cheats", Host.GuiText);
            Assert.Contains("Add Stone:", Host.GuiText);
            Assert.DoesNotContain("Add Food:", Host.GuiText);
            Host.ClickButton("100");
            // Picking the first entry of the selection sets time scale to 0.2.
            Host.ChooseSelection(0);
            Host.Frame();
            Assert.Equal(0.2f, Time.timeScale);
            Host.ClickButton("Add 1000 for all");
            Host.Frame();
            Host.ClickButton("Close");
            Host.Frame();
            Host.Frame();
            Assert.DoesNotContain("Cheats", Host.GuiText);

            Host.ReleaseKey(KeyCode.C);
            Host.Frame();
            // The totals trace the menu: 1000 from "Add 1000 for all" and 1000 from C give stone
            // 2000, and the "100" button accounts for wood's extra 100.
            Assert.Equal(2100f, level.GetResourceCount(wood));
            Assert.Equal(2000f, level.GetResourceCount(stone));
            Assert.Equal(0f, level.GetResourceCount(food));
            Host.ReleaseKey(KeyCode.S);
            Host.Frame();
            // S switches time scale to 3 and, when pressed again, back to 1.
            Assert.Equal(3f, Time.timeScale);
            Host.ReleaseKey(KeyCode.S);
            Host.Frame();
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void TimingOverlay_ProducerTimesAndSummary()
        {
            Host.Reset();
            Scene.Level(new LimitedResourceValue[0]);
            var spot = Scene.Object("Spot", 2);
            spot.SetActive(true);
            var mill = Building("Mill", 0);
            // The mill's producer in state idle has a 2 s time and one position at x 2.
            Scene.Add<ObjectProducerComponent>(mill.gameObject, Scene.State(0, "idle", "_time", 2f, "_positions", new[] {spot.transform},
                "_objects[0]._producedObject", Host.CreatePrefab("Log")));
            mill.gameObject.SetActive(true);
            Host.ReleaseKey(KeyCode.T);
            Host.Run(1f);
            Assert.Contains("Timings", Host.GuiText);
            Assert.Contains("Level time: 1.0", Host.GuiText);
            Assert.Contains("Tasks complete: 0", Host.GuiText);
            // GuiText is matched by whole entries here: the mill's producer entry reads 1.0 after
            // one second.
            Assert.Contains("1.0", Host.GuiText);
            Host.Run(1.5f);
            Assert.Contains("Level time: 2.5", Host.GuiText);
            // Past the producer's 2 s time, no entry reads exactly 2.5, though the level time line
            // does.
            Assert.DoesNotContain("2.5", Host.GuiText);
        }

        [Fact]
        public void CameraCentring_ShiftsForAspect()
        {
            Host.Reset();
            var cameraObject = Scene.Object("Main Camera", 0, 3, "MainCamera");
            var camera = cameraObject.AddComponent<Camera>();
            camera.aspect = 4f / 3f;
            cameraObject.SetActive(true);
            Scene.Make<LevelCameraCenter>("CameraCenter", "_cameraOffset", 1f);
            // With offset 1 and a 4:3 aspect, only x moves, to about 2.222; y stays at the
            // camera's 3.
            Assert.Equal(2.222f, camera.transform.position.x, 3);
            Assert.Equal(3f, camera.transform.position.y);
        }

        [Fact]
        public void Conditions_OneMetAtStartStillCountsForTheWin()
        {
            Host.Reset();
            var wood = Scene.Asset<Resource>("Wood");
            var stone = Scene.Asset<Resource>("Stone");
            var level = Scene.Level(new[] {Scene.Value(wood, 0), Scene.Value(stone, 0)},
                "_winConditions[0]._trigger", Reaches(stone, "GreaterOrEqual", 0),
                "_winConditions[1]._trigger", Reaches(wood, "GreaterOrEqual", 10));
            Host.Frame();
            // Stone ≥ 0 is already true at start, so the first win condition completes on the
            // first frame.
            Assert.True(level.LevelConfig.WinConditions.First().IsComplete);
            // The next scene's level, with the same config, is the only one to hear its conditions.
            Object.Destroy(level.gameObject);
            Host.Frame();
            // The new level gets the old config, whose first condition is still complete, so wood
            // 10 alone wins.
            level = Scene.Make<GameLevel>("Level", "_levelConfig", level.LevelConfig);
            var events = Scene.Listen<LevelEvent>();
            Host.Frame();
            level.ModifyResourceCount(wood, 10);
            Assert.True(level.Complete);
            // Exactly one LevelComplete shows that the destroyed level no longer hears the
            // conditions.
            Assert.Single(events, e => e.EventSubtype == LevelEventType.LevelComplete);
        }

        [Fact]
        public void Conditions_ALooseConditionFailsTheLevelAndStopsItsClock()
        {
            Host.Reset();
            var wood = Scene.Asset<Resource>("Wood");
            var danger = Scene.Asset<Resource>("Danger");
            var level = Scene.Level(new[] {Scene.Value(wood, 0), Scene.Value(danger, 0)},
                "_winConditions[0]._trigger", Reaches(wood, "GreaterOrEqual", 10),
                "_looseConditions[0]._trigger", Reaches(danger, "GreaterOrEqual", 2));
            var events = Scene.Listen<LevelEvent>();
            Host.Run(1f);
            level.ModifyResourceCount(danger, 1);
            Assert.False(level.Complete);
            // Danger reaches 2, and the loose condition fails the level, which then also reports
            // Complete.
            level.ModifyResourceCount(danger, 1);
            Host.Run(1f);
            Assert.True(level.Complete);
            // Meeting the win condition after failing changes nothing: the last level event stays
            // LevelFailed, and the clock stays at the 1 s it had when the level failed.
            level.ModifyResourceCount(wood, 10);
            Assert.Equal(LevelEventType.LevelFailed, events.Last().EventSubtype);
            Assert.Equal(1f, level.CurrentLevelTime, 3);
        }

        [Fact]
        public void Resources_UnlimitedUnlistedAndFreezeKinds()
        {
            Host.Reset();
            var wood = Scene.Asset<Resource>("Wood");
            var stone = Scene.Asset<Resource>("Stone");
            // With resources unlimited, wood passes its limit of 10: 5 + 100 = 105. The limit
            // reads int.MaxValue even after a change.
            var level = Scene.Level(new[] {Scene.Value(wood, 5, 10)}, "_resourcesAreLimited", false);
            level.ModifyResourceCount(wood, 100);
            Assert.Equal(105f, level.GetResourceCount(wood));
            level.ModifyResourceLimit(wood, 10);
            Assert.Equal(int.MaxValue, level.GetResourceLimit(wood));
            Assert.Equal(0f, level.GetResourceCount(stone));
            // Stone is not listed: it reads 0, the −4 leaves nothing below 0, and +3 gives 3.
            level.ModifyResourceCount(stone, -4);
            level.ModifyResourceCount(stone, 3);
            Assert.Equal(3f, level.GetResourceCount(stone));

            foreach (var kind in new[] {LevelResourceFreezeBonusType.FreezeIncrement, LevelResourceFreezeBonusType.FreezeAll})
            {
                var freeze = Scene.Asset<LevelResourceFreezeBonus>("Freeze", "_type", BonusType.Endless,
                    "_freezeBonusType", kind, "_affectedResources", new List<Resource> {wood});
                freeze.Activate();
                level.ModifyResourceCount(wood, 5);
                level.ModifyResourceCount(wood, -7);
                freeze.Deactivate();
            }
            // FreezeIncrement drops the +5 but keeps the −7, so 105 − 7 = 98; FreezeAll drops
            // both, leaving 98.
            Assert.Equal(98f, level.GetResourceCount(wood));
        }

        [Fact]
        public void Mouse_IgnoredPausedOrWithoutHandler()
        {
            Host.Reset();
            var level = Scene.Level(new LimitedResourceValue[0]);
            var house = Building("House", 3);
            house.gameObject.SetActive(true);
            // A bare collider at x 3 overlaps the house, yet the expected events all go to the
            // house.
            Scene.Make<PolygonCollider2D>("Decor").transform.position = new Vector3(3, 0, 0);
            var mouse = Scene.Listen<LevelMouseEvent>();
            Scene.MouseAt(3);
            // Presses are dropped while IgnoreMouse is set and, after that, while the level is
            // paused.
            level.IgnoreMouse = true;
            Host.PressMouse(0);
            Host.Frame();
            level.IgnoreMouse = false;
            level.Paused = true;
            Host.PressMouse(0);
            Host.Frame();
            Assert.Empty(mouse);

            level.Paused = false;
            Host.PressMouse(0);
            Host.Frame();
            // With no background in this test, x −3 has no handler, so only MouseOut is sent, to
            // the house.
            Scene.MouseAt(-3);
            Host.PressMouse(0);
            Host.Frame();
            Assert.Equal(new (LevelMouseEventType, IOnLevelMouseHandler)[]
            {
                (LevelMouseEventType.MouseOver, house), (LevelMouseEventType.MouseDown, house), (LevelMouseEventType.MouseOut, house)
            }, mouse.Select(e => (e.EventSubtype, e.Target)));
        }

        [Fact]
        public void Cheats_OffInReleaseBuildsAndWhilePaused()
        {
            Host.Reset();
            // Outside a debug build, the W and C keys do nothing, no GUI is drawn and no
            // TimingDebugger exists.
            Debug.isDebugBuild = false;
            var wood = Scene.Asset<Resource>("Wood");
            var level = Scene.Level(new[] {Scene.Value(wood, 0, 5000)}, "_cheatResourcesNames", new List<string> {"Wood"});
            Host.Frame();
            Host.ReleaseKey(KeyCode.W);
            Host.ReleaseKey(KeyCode.C);
            Host.Frame();
            Assert.Empty(Host.GuiText);
            Assert.Null(Object.FindObjectOfType<TimingDebugger>());
            Debug.isDebugBuild = true;
            level.Paused = true;
            // Back in a debug build but paused, C still adds nothing; once the level is unpaused,
            // C adds 1000.
            Host.ReleaseKey(KeyCode.C);
            Host.Frame();
            Assert.Equal(0f, level.GetResourceCount(wood));
            level.Paused = false;
            Host.ReleaseKey(KeyCode.C);
            Host.Frame();
            Assert.Equal(1000f, level.GetResourceCount(wood));
        }
    }
}
