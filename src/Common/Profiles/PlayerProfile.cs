using System.Collections.Generic;

namespace Belmera.Common.Profiles
{
    /// <summary>
    /// Player settings and persistent resource counts, kept in memory.
    /// </summary>
    public class PlayerProfile
    {
        private readonly Dictionary<string, float> _persistentResourceCounts = new Dictionary<string, float>();

        public float MusicVolume { get; set; } = 1f;

        public float SoundVolume { get; set; } = 1f;

        /// <summary>
        /// Zero for a resource that was never saved.
        /// </summary>
        public float GetPersistentResourceCount(string resourceName)
        {
            float count;
            return _persistentResourceCounts.TryGetValue(resourceName, out count) ? count : 0f;
        }

        public void SavePersistentResourceCount(string resourceName, float count)
        {
            _persistentResourceCounts[resourceName] = count;
        }
    }
}
