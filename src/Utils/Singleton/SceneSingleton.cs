using UnityEngine;

namespace Belmera.Utils.Singleton
{
    /// <summary>
    /// Behaviour with one instance in the scene, found or made on first use.
    /// </summary>
    public abstract class SceneSingleton<T> : MonoBehaviour
        where T : SceneSingleton<T>
    {
        private static T _instance;

        /// <summary>
        /// The live instance; else one found in the scene; else, while playing, a new object
        /// named after T (never for an abstract T). Null when none can be had.
        /// </summary>
        public static T Instance
        {
            get
            {
                // Unity's == treats a destroyed instance as none.
                if (_instance != null)
                {
                    return _instance;
                }

                _instance = FindObjectOfType<T>();

                if (_instance == null && Application.isPlaying && !typeof(T).IsAbstract)
                {
                    // Awake runs inside AddComponent and takes the new object as the instance.
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }

                return _instance == null ? null : _instance;
            }
        }

        protected virtual void Awake()
        {
            _instance = (T)this;
            Init();
        }

        protected virtual void Init()
        {
        }

        protected virtual void OnDestroy()
        {
            if (ReferenceEquals(_instance, this))
            {
                _instance = null;
            }
        }
    }
}
