using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using UnityEngine;

namespace Belmera.Tests
{
    /// <summary>
    /// Builds small scenes through Host as scene loading would: an inactive object, its serialized
    /// fields set, then activated.
    /// </summary>
    internal static class Scene
    {
        /// <summary>Fields are given as path, value pairs, as the inspector holds them.</summary>
        public static void Set(object target, params object[] fields)
        {
            for (var i = 0; i < fields.Length; i += 2)
                Host.Set(target, (string) fields[i], fields[i + 1]);
        }

        public static T Asset<T>(string name, params object[] fields) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            Set(asset, fields);
            return asset;
        }

        /// <summary>An inactive object at a position; Add puts components on it, Activate starts it.</summary>
        public static GameObject Object(string name, float x = 0, float y = 0, string tag = null)
        {
            var gameObject = new GameObject(name);
            gameObject.SetActive(false);
            gameObject.transform.position = new Vector3(x, y, 0);
            if (tag != null) gameObject.tag = tag;
            return gameObject;
        }

        public static T Add<T>(GameObject gameObject, params object[] fields) where T : Component
        {
            var component = gameObject.AddComponent<T>();
            Set(component, fields);
            return component;
        }

        /// <summary>One component on a new object, activated at once.</summary>
        public static T Make<T>(string name, params object[] fields) where T : Component
        {
            var gameObject = Object(name);
            var component = Add<T>(gameObject, fields);
            gameObject.SetActive(true);
            return component;
        }

        public static LimitedResourceValue Value(Resource resource, float count, int limit = 1000)
        {
            return new LimitedResourceValue {Resource = resource, Count = count, ResourceLimit = limit};
        }

        /// <summary>A main camera and a GameLevel whose config holds the given resources and, after them, config fields.</summary>
        public static GameLevel Level(IEnumerable<LimitedResourceValue> resources, params object[] configFields)
        {
            var config = Asset<GameLevelConfig>("LevelConfig", "_resourcesAreLimited", true);
            Host.Set(config, "_onLevelResources", new List<LimitedResourceValue>(resources));
            Set(config, configFields);
            var camera = Object("Main Camera", tag: "MainCamera");
            camera.AddComponent<Camera>();
            camera.SetActive(true);
            return Make<GameLevel>("Level", "_levelConfig", config);
        }

        /// <summary>A list filled with each event of type T (or what value makes of it) as it is raised.</summary>
        public static List<T> Listen<T>() where T : BaseEvent => Listen((T e) => e);

        public static List<R> Listen<T, R>(Func<T, R> value) where T : BaseEvent
        {
            var values = new List<R>();
            EventManager.Instance.AddEventListener<T>(e => values.Add(value(e)));
            return values;
        }

        /// <summary>Names separated by spaces, as a list.</summary>
        private static List<string> Names(string names) => names.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();

        /// <summary>An inactive level object with tags (separated by spaces), in the first of its named states.</summary>
        public static LevelObject Unit(string name, float x, string tags, params string[] states)
        {
            var levelObject = Add<LevelObject>(Object(name, x), "_currentStateName", states[0], "_tagCollection._tags", Names(tags));
            for (var i = 0; i < states.Length; i++)
                Host.Set(levelObject, $"_states[{i}]._name", states[i]);
            return levelObject;
        }

        /// <summary>Fields of component state i: the level object states it covers (separated by spaces), then path, value pairs.</summary>
        public static object[] State(int i, string states, params object[] fields)
        {
            var path = $"_componentStates[{i}].";
            return new object[] {path + "_levelObjectStatesList._levelObjectStateNames", Names(states)}
                .Concat(fields.Select((f, n) => n % 2 == 0 ? path + f : f)).ToArray();
        }

        /// <summary>A trigger on the event type, then path, value pairs.</summary>
        public static T Trigger<T>(object eventType, params object[] fields) where T : ScriptableObject
        {
            return Asset<T>(typeof(T).Name, new object[] {"_eventType", eventType}.Concat(fields).ToArray());
        }

        public static void MouseAt(float x, float y = 0)
        {
            Host.MouseScreenPosition = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
        }

        /// <summary>The mouse over the target (for a frame first if hovering), pressed, and a frame.</summary>
        public static void Click(Component target, bool hover = false)
        {
            MouseAt(target.transform.position.x, target.transform.position.y);
            if (hover) Host.Frame();
            Host.PressMouse(0);
            Host.Frame();
        }
    }
}
