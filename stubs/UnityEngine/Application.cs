// Plain stand-in for the Unity engine, so that the game's scripts can run here.
using System.IO;

namespace UnityEngine
{
    /// <summary>Facts about the running application; the host may set them.</summary>
    public static class Application
    {
        static string s_streamingAssetsPath;

        /// <summary>True while the host runs a session (false only while Host.Reset tears one down).</summary>
        public static bool isPlaying { get; set; } = true;

        /// <summary>Default: the folder StreamingAssets in the current directory.</summary>
        public static string streamingAssetsPath
        {
            get { return s_streamingAssetsPath ?? Path.Combine(Directory.GetCurrentDirectory(), "StreamingAssets"); }
            set { s_streamingAssetsPath = value; }
        }

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        internal static void ResetSettings()
        {
            s_streamingAssetsPath = null;
            systemLanguage = SystemLanguage.English;
        }
    }
}
