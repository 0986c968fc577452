// Plain stand-in for the Unity engine, so that the game's scripts can run here.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Assets by path, as registered with Host.AddResource.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            if (path != null && s_assets.TryGetValue(path, out Object asset) && asset is T found && found) return found;
            return null;
        }
    }
}
