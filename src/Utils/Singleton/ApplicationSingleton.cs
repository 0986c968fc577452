using UnityEngine;

namespace Belmera.Utils.Singleton
{
    /// <summary>
    /// Scene singleton whose object is kept when another scene loads.
    /// </summary>
    public abstract class ApplicationSingleton<T> : SceneSingleton<T>
        where T : ApplicationSingleton<T>
    {
        protected override void Awake()
        {
            DontDestroyOnLoad(gameObject);
            base.Awake();
        }
    }
}
