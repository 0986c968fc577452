/*
 * Checks the per-state components a level object carries, each configured with entries keyed by
 * state name. The tests switch CurrentStateName to see which child objects are shown, which tween
 * runs, which tooltip text and UI element positions apply, and which sounds play or stop. Each
 * test resets the host, builds a level and a unit with named states, and adds the component. It
 * then activates the unit and runs one Host.Frame before the first check. After that it changes
 * state directly, advancing time with Host.Run where something plays over time.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Audio;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Game.LevelObject.Components.StatedGameObjects;
using Belmera.Game.LevelObject.Components.Tooltip;
using Belmera.Game.LevelObject.Components.Tween;
using Belmera.Game.LevelObject.Components.UIElementsPositions;
using Belmera.Game.Resources;
using UnityEngine;
using Xunit;

namespace Belmera.Tests
{
    public class StateComponentTests
    {
        /// <summary>
        /// Makes an inactive child that keeps its local placement under the parent, so any object
        /// the component shows was turned on by the component.
        /// </summary>
        private static GameObject Child(LevelObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            child.SetActive(false);
            return child;
        }

        [Fact]
        public void StatedGameObjectsFollowTheState()
        {
            Host.Reset();
            Scene.Level(new LimitedResourceValue[0]);
            var forge = Scene.Unit("Forge", 0, "", "cold", "lit");
            var fire = Child(forge, "Fire");
            Scene.Add<StatedGameObjectsComponent>(forge.gameObject, Scene.State(0, "lit", "_gameObjects", new[] {fire}));
            forge.gameObject.SetActive(true);
            Host.Frame();
            // "cold" has no entry, so the fire stays off after the first frame.
            Assert.False(fire.activeSelf);

            forge.CurrentStateName = "lit";
            // The switch takes effect at once, with no frame in between.
            Assert.True(fire.activeSelf);
            forge.CurrentStateName = "cold";
            Assert.False(fire.activeSelf);
        }

        [Fact]
        public void StatedGameObjects_SharedObjectStaysOnAndUnknownStateTurnsAllOff()
        {
            Host.Reset();
            Scene.Level(new LimitedResourceValue[0]);
            var forge = Scene.Unit("Forge", 0, "", "blazing", "smoking");
            var fire = Child(forge, "Fire");
            var smoke = Child(forge, "Smoke");
            var component = Scene.Add<StatedGameObjectsComponent>(forge.gameObject,
                Scene.State(0, "blazing", "_gameObjects", new[] {fire, smoke}));
            Scene.Set(component, Scene.State(1, "smoking", "_gameObjects", new[] {smoke}));
            forge.gameObject.SetActive(true);
            Host.Frame();
            // Starting in "blazing", both objects are shown.
            Assert.True(fire.activeSelf && smoke.activeSelf);

            forge.CurrentStateName = "smoking";
            // Smoke is listed in both states, so it stays on while the fire turns off.
            Assert.Equal((false, true), (fire.activeSelf, smoke.activeSelf));
            forge.CurrentStateName = "no such state";
            // A state with no entry turns off every listed object.
            Assert.False(smoke.activeSelf);
        }

        [Fact]
        public void TweenMovesTheObjectAndReportsStartAndComplete()
        {
            Host.Reset();
            Scene.Level(new LimitedResourceValue[0]);
            var events = Scene.Listen((TweenComponentEvent e) => e.EventSubtype);
            var door = Scene.Unit("Door", 0, "", "closed", "open");
            // The tween moves the object 2 units up over 1 second.
            var slide = Scene.Asset<MoveTween>("Slide", "_offset", new Vector3(0, 2, 0), "_duration", 1f);
            Scene.Add<TweenComponent>(door.gameObject, Scene.State(0, "open", "_scriptableTween", slide));
            door.gameObject.SetActive(true);
            Host.Frame();

            door.CurrentStateName = "open";
            Assert.Equal(new[] {TweenComponentEventType.TweenStart}, events);
            Host.Run(0.5f);
            // Halfway through, the door is near y 1; the range allows for frame steps.
            Assert.InRange(door.transform.position.y, 0.9f, 1.1f);
            Host.Run(0.6f);
            // After 1.1 s in all, the tween has ended exactly at the offset and reported
            // TweenComplete.
            Assert.Equal(2f, door.transform.position.y);
            Assert.Equal(new[] {TweenComponentEventType.TweenStart, TweenComponentEventType.TweenComplete}, events);
        }

        [Fact]
        public void Tween_LeavingStopsWithoutCompleteAndStateWithoutTweenPlaysNothing()
        {
            Host.Reset();
            Scene.Level(new LimitedResourceValue[0]);
            var events = Scene.Listen((TweenComponentEvent e) => e.EventSubtype);
            var door = Scene.Unit("Door", 0, "", "closed", "open", "stuck");
            var slide = Scene.Asset<MoveTween>("Slide", "_offset", new Vector3(0, 2, 0), "_duration", 1f);
            var tween = Scene.Add<TweenComponent>(door.gameObject, Scene.State(0, "open", "_scriptableTween", slide));
            // The "stuck" entry has no tween, so entering it plays nothing.
            Scene.Set(tween, Scene.State(1, "stuck"));
            door.gameObject.SetActive(true);
            Host.Frame();

            door.CurrentStateName = "open";
            Host.Run(0.5f);
            door.CurrentStateName = "stuck";
            var stoppedAt = door.transform.position.y;
            Host.Run(1f);
            // Leaving "open" midway stops the door where it was. It stays there through the next
            // second, short of 2, and no TweenComplete is raised.
            Assert.Equal(stoppedAt, door.transform.position.y);
            Assert.True(stoppedAt < 2f);
            Assert.Equal(new[] {TweenComponentEventType.TweenStart}, events);
        }

        [Fact]
        public void TooltipAndUIElementPositionsPerState()
        {
            Host.Reset();
            Scene.Level(new LimitedResourceValue[0]);
            var bar = Host.CreatePrefab("ProgressBar");
            var icon = Host.CreatePrefab("Icon");
            var mill = Scene.Unit("Mill", 0, "", "building", "working");
            var tooltip = Scene.Add<TooltipComponent>(mill.gameObject, Scene.State(0, "building", "_tooltipText", "mill.building"));
            Scene.Set(tooltip, Scene.State(1, "working", "_tooltipText", "mill.working"));
            var positions = Scene.Add<UIElementsPositionsComponent>(mill.gameObject, Scene.State(0, "building",
                "_elementsPositions[0]._elementPrefab", bar, "_elementsPositions[0]._elementPosition", new Vector3(0, 1, 0)));
            Scene.Set(positions, Scene.State(1, "working",
                "_elementsPositions[0]._elementPrefab", bar, "_elementsPositions[0]._elementPosition", new Vector3(0, 3, 0)));
            mill.gameObject.SetActive(true);
            Host.Frame();

            Assert.Equal("mill.building", tooltip.GetCurrentState().TooltipText);
            Assert.Equal(new Vector3(0, 1, 0), positions.GetUIElementPositionFor(bar).ElementPosition);
            mill.CurrentStateName = "working";
            Assert.Equal("mill.working", tooltip.GetCurrentState().TooltipText);
            Assert.Equal(new Vector3(0, 3, 0), positions.GetUIElementPositionFor(bar).ElementPosition);
            // The icon prefab has no entry in either state, so the lookup returns null.
            Assert.Null(positions.GetUIElementPositionFor(icon));
        }

        private static AudioData Sound(string name, float seconds, bool loop = false, bool interruptable = false)
        {
            // At 1000 samples per second, seconds × 1000 samples lasts the given time, for example
            // 3000 samples for 3 s.
            return Scene.Asset<AudioData>(name, "_sound", AudioClip.Create(name, (int) (seconds * 1000), 1, 1000, false),
                "_volume", 0.5f, "_loop", loop, "_interruptable", interruptable);
        }

        [Fact]
        public void AudioPlaysStateSoundsAndStopsInterruptibleOrLoopingOnLeaving()
        {
            Host.Reset();
            Scene.Level(new LimitedResourceValue[0]);
            var hum = Sound("Hum", 1, loop: true);
            var shout = Sound("Shout", 3, interruptable: true);
            var clang = Sound("Clang", 3);
            var smithy = Scene.Unit("Smithy", 0, "", "idle", "working");
            Scene.Add<AudioComponent>(smithy.gameObject, Scene.State(0, "working", "_audioDataList", new List<AudioData> {hum, shout, clang}));
            smithy.gameObject.SetActive(true);
            Host.Frame();

            smithy.CurrentStateName = "working";
            Host.Run(2f);
            // Finds the source whose clip is the given sound, among the sources on the unit
            // itself.
            AudioSource Source(AudioData d) => smithy.GetComponents<AudioSource>().FirstOrDefault(s => s.clip == d.Sound);
            var sources = new[] {hum, shout, clang}.Select(Source).ToArray();
            // After 2 s, the 1-second hum still plays only because it loops, and the 3-second
            // clips have not ended.
            Assert.All(sources, s => Assert.True(s.isPlaying));
            Assert.Equal(0.5f, sources[0].volume);
            smithy.CurrentStateName = "idle";
            // Leaving stops the looping hum and the interruptable shout, while clang, which is
            // neither, plays on.
            Assert.Equal(new[] {false, false, true}, sources.Select(s => s.isPlaying));
            Host.Run(1.1f);
            // 2 s plus 1.1 s passes clang's 3-second length, so it has finished by itself.
            Assert.False(sources[2].isPlaying);
        }
    }
}
