using System.Collections.Generic;
using Belmera.Game.Level;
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
    }
}
