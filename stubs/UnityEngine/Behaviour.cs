// Plain stand-in for the Unity engine, so that the game's scripts can run here.
namespace UnityEngine
{
    /// <summary>A component that can be switched on and off and receives the engine messages.</summary>
    public class Behaviour : Component
    {
        internal bool _enabled = true;
        internal bool _awakened;   // Awake was sent
        internal bool _live;       // OnEnable was sent and OnDisable not yet
        internal bool _started;    // Start was sent (or skipped: it has none)

        public bool enabled { get { return _enabled; } }

        public bool isActiveAndEnabled { get { return _live && !_destroyed; } }
    }
}
