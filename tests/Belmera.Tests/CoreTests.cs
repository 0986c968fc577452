/*
 * Checks the event manager singleton, the per-type dispatcher behaviour and tag lookups on a
 * level. The first two tests send the small Ping, Pong and LoudPing events through
 * EventManager.Instance and read back a shared log. That log fixes the delivery rules: events
 * raised inside a handler wait until every listener of the current event has run, then go out in
 * the order raised, and listeners are found by the event's exact type. The Door test shows that a
 * destroyed handler's callbacks are gone after a frame, and the last test compares tag collections
 * as sets.
 */
using System;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Core.Events;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using UnityEngine;
using Xunit;

namespace Belmera.Tests
{
    /// <summary>Events and tags.</summary>
    public class CoreTests
    {
        private enum Kind { One, Two }

        /// <summary>
        /// Ping and Pong share the base's type arguments but are separate classes, so their
        /// listeners are kept apart.
        /// </summary>
        private class Ping : BaseEvent<Kind, string>
        {
            public Ping(string target) { Target = target; }
        }

        private class Pong : BaseEvent<Kind, string>
        {
            public Pong(string target) { Target = target; }
        }

        /// <summary>
        /// Derived from Ping only to show that a Ping listener is not reached by a subclass event.
        /// </summary>
        private class LoudPing : Ping
        {
            public LoudPing(string target) : base(target) { }
        }

        private enum DoorEventType { Opened }

        /// <summary>A calling script's dispatcher; the game itself has no subclass.</summary>
        private class Door : EventDispatcherBehaviour<DoorEventType, Door>
        {
            public void Open() { Dispatch(DoorEventType.Opened); }
        }

        private class Watcher : EventHandlerBehaviour { }

        [Fact]
        public void EventsRaisedInAHandlerRunAfterItInOrder()
        {
            Host.Reset();
            var log = new List<string>();
            EventManager events = EventManager.Instance;
            Action<Ping> first = e =>
            {
                log.Add("first " + e.Target);
                // Only the outer event raises more events; without this guard the nested Ping
                // would raise another round.
                if (e.Target != "outer") return;
                events.DispatchEvent(new LoudPing("unheard"));
                events.DispatchEvent(new Pong("nested 1"));
                events.DispatchEvent(new Ping("nested 2"));
                log.Add("first done");
            };
            events.AddEventListener(first);
            events.AddEventListener<Ping>(e => log.Add("second " + e.Target));
            events.AddEventListener<Pong>(e => log.Add("pong " + e.Target));

            events.DispatchEvent(new Ping("outer"));

            // Trace: the three nested events are queued while first runs, so "first done" and
            // "second outer" come before them. LoudPing has no listener of its own and adds
            // nothing, and Pong then Ping follow in the order raised.
            Assert.Equal(new[]
            {
                "first outer", "first done", "second outer", "pong nested 1", "first nested 2", "second nested 2"
            }, log);
        }

        [Fact]
        public void Events_UnheardDerivedAndRemovedListenersGetNothing()
        {
            Host.Reset();
            var log = new List<string>();
            EventManager events = EventManager.Instance;
            Action<Ping> listener = e => log.Add("ping " + e.Target);

            // A harmless mistake: removing a listener never added.
            events.RemoveEventListener(listener);
            // Sent while nobody listens: dropped, not kept for a later listener.
            events.DispatchEvent(new Ping("early"));
            events.AddEventListener(listener);
            // Looked up by exact type: a Ping listener does not hear a LoudPing.
            events.DispatchEvent(new LoudPing("loud"));
            events.DispatchEvent(new Ping("heard"));
            events.RemoveEventListener(listener);
            events.DispatchEvent(new Ping("late"));
            // A Pong queued behind a handler that removes the only Pong listener is dropped.
            Action<Pong> pong = e => log.Add("pong " + e.Target);
            events.AddEventListener(pong);
            // This second Ping listener stays registered, so the later Ping still reaches it, but
            // it logs nothing.
            events.AddEventListener<Ping>(e =>
            {
                events.DispatchEvent(new Pong("queued"));
                events.RemoveEventListener(pong);
            });
            events.DispatchEvent(new Ping("remover"));
            // Nothing listens for Pong any more, so this one is dropped too.
            events.DispatchEvent(new Pong("after"));

            Assert.Equal(new[] {"ping heard"}, log);
        }

        [Fact]
        public void DispatcherForgetsTheListenersOfADestroyedHandler()
        {
            Host.Reset();
            var log = new List<string>();
            Door door = Scene.Make<Door>("Door");
            Watcher gone = Scene.Make<Watcher>("Gone");
            Watcher stays = Scene.Make<Watcher>("Stays");
            // Listeners are registered on the Door type together with the handler that owns them,
            // not on one door instance.
            Door.AddListener(gone, (type, sender) => log.Add("gone " + type + " " + sender.name));
            Door.AddListener(stays, (type, sender) => log.Add("stays " + type + " " + sender.name));

            door.Open();
            UnityEngine.Object.Destroy(gone.gameObject);
            // Unity destroys objects at the end of the frame, so a frame has to pass before the
            // dispatcher can drop the Gone listener.
            Host.Frame();
            door.Open();

            Assert.Equal(new[] {"gone Opened Door", "stays Opened Door", "stays Opened Door"}, log);
        }

        [Fact]
        public void LevelFindsObjectsByTagsAndCollectionsCompare()
        {
            Host.Reset();
            GameLevel level = Scene.Level(new LimitedResourceValue[0]);
            LevelObject redHouse = Scene.Unit("RedHouse", 0, "house red", "Idle");
            LevelObject blueHouse = Scene.Unit("BlueHouse", 0, "house blue", "Idle");
            LevelObject houseRed = Scene.Unit("HouseRed", 0, "red house", "Idle");
            // The units are created inactive; they are switched on and a frame is run before the
            // level is queried.
            foreach (LevelObject levelObject in new[] {redHouse, blueHouse, houseRed}) levelObject.gameObject.SetActive(true);
            Host.Frame();

            Assert.Equal(3, level.GetLevelObjectsCountByTags(new[] {"house"}));
            // Tag order does not matter: both "house red" and "red house" match {"red", "house"},
            // so the count is 2.
            Assert.Equal(2, level.GetLevelObjectsCountByTags(new[] {"red", "house"}));
            Assert.Equal(0, level.GetLevelObjectsCountByTags(new[] {"tree"}));
            Assert.Same(blueHouse, level.GetLevelObjectByTags(new[] {"blue"}));
            Assert.True(redHouse.TagCollection == houseRed.TagCollection);
            Assert.True(redHouse.TagCollection != blueHouse.TagCollection);
            // The union keeps this collection's tags in order and appends the other's new ones:
            // house, red, then blue.
            Assert.Equal(new[] {"house", "red", "blue"}, redHouse.TagCollection.GetUnion(blueHouse.TagCollection));
            Assert.Equal(new[] {"house"}, redHouse.TagCollection.GetIntersection(blueHouse.TagCollection));
            Assert.False(redHouse.TagCollection.HasIntersection(new[] {"blue", "tree"}));
        }
    }
}
