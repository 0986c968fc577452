using Belmera.Utils.Singleton;

namespace Belmera.Common.Profiles
{
    /// <summary>
    /// Holds the active player profile while the program runs.
    /// </summary>
    public class ProfileManager : ApplicationSingleton<ProfileManager>
    {
        private PlayerProfile _activeProfile;

        /// <summary>
        /// The active profile, made on first use.
        /// </summary>
        public T GetActiveProfile<T>()
            where T : PlayerProfile, new()
        {
            if (_activeProfile == null)
            {
                _activeProfile = new T();
            }

            return (T)_activeProfile;
        }
    }
}
