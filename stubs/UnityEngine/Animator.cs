// Plain stand-in for the Unity engine, so that the game's scripts can run here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A one-layer state machine without clips: the host declares the states (AddState); Play switches
    /// between them; each frame the current state's normalized time advances and its behaviours run.
    /// </summary>
    public class Animator : Behaviour
    {
        const string LayerName = "Base Layer";

        [Serializable]
        class State
        {
            public string name;
            public int nameHash;
            public int fullPathHash;
            public float length;
            public bool loop;
            public StateMachineBehaviour[] behaviours;
        }

        [SerializeField] List<State> _states = new List<State>();

        // Play state: a clone (Instantiate) starts afresh, with the states but not their progress or parameters.
        [NonSerialized] State _current;
        [NonSerialized] bool _defaultChosen;  // the default state was taken (a new or cloned animator takes it on first use)
        [NonSerialized] float _normalizedTime;
        [NonSerialized] bool _enterPending;   // the default state was (re)entered and has not told its behaviours yet
        [NonSerialized] readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        [NonSerialized] readonly Dictionary<int, int> _ints = new Dictionary<int, int>();

        /// <summary>The same hash for the same text on every run and machine (32-bit FNV-1a of the UTF-16 code units).</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name ?? "")
                {
                    hash = (hash ^ (byte)c) * 16777619;
                    hash = (hash ^ (byte)(c >> 8)) * 16777619;
                }
                return (int)hash;
            }
        }

        /// <summary>
        /// Host only (what the animator controller asset holds): declares a state. The first state
        /// declared is the default one. Its full path is "Base Layer." + name.
        /// </summary>
        public void AddState(string name, float length, bool loop, params StateMachineBehaviour[] behaviours)
        {
            var state = new State
            {
                name = name,
                nameHash = StringToHash(name),
                fullPathHash = StringToHash(LayerName + "." + name),
                length = length,
                loop = loop,
                behaviours = behaviours ?? new StateMachineBehaviour[0],
            };
            _states.Add(state);
            if (_current == null) EnterDefault();
            _defaultChosen = true;
        }

        public int layerCount { get { return 1; } }

        public bool HasState(int layerIndex, int stateID)
        {
            return layerIndex == 0 && Find(stateID) != null;
        }

        /// <summary>
        /// Goes to the state (by name hash or full path hash) at normalizedTime. Entering another state tells
        /// its behaviours (OnStateEnter); playing the current one only moves its time (when given).
        /// </summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (layer > 0) return;
            EnsureDefault();
            State state = Find(stateNameHash);
            if (state == null)
            {
                Debug.Log("Animator.Play: state " + stateNameHash + " could not be found on " + name);
                return;
            }
            bool changed = state != _current || _enterPending;
            if (state != _current) _normalizedTime = 0f;
            if (!float.IsNegativeInfinity(normalizedTime)) _normalizedTime = normalizedTime;
            _current = state;
            _enterPending = false;
            if (changed) Enter();
        }

        /// <summary>Back to the default state at its start; parameters are kept.</summary>
        public void Rebind()
        {
            _defaultChosen = true;
            EnterDefault();
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            EnsureDefault();
            if (_current == null) return default(AnimatorStateInfo);
            return new AnimatorStateInfo(_current.nameHash, _current.fullPathHash, _current.length, _current.loop, _normalizedTime);
        }

        public void SetFloat(int id, float value) { _floats[id] = value; }
        public float GetFloat(int id) { return _floats.TryGetValue(id, out float value) ? value : 0f; }
        public void SetInteger(int id, int value) { _ints[id] = value; }
        public int GetInteger(int id) { return _ints.TryGetValue(id, out int value) ? value : 0; }

        State Find(int hash)
        {
            foreach (State state in _states)
                if (state.nameHash == hash || state.fullPathHash == hash) return state;
            return null;
        }

        void EnsureDefault()
        {
            if (_defaultChosen) return;
            _defaultChosen = true;
            EnterDefault();
        }

        void EnterDefault()
        {
            _normalizedTime = 0f;
            _current = _states.Count > 0 ? _states[0] : null;
            _enterPending = _current != null;
        }

        void Enter()
        {
            State state = _current;
            foreach (StateMachineBehaviour behaviour in state.behaviours)
            {
                if (behaviour == null) continue;
                behaviour.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
                if (_current != state) return;   // a behaviour played another state
            }
        }

        // Engine message: once a frame while enabled on an active object.
        void Update()
        {
            EnsureDefault();
            if (_current == null) return;
            if (_enterPending)
            {
                _enterPending = false;
                Enter();
            }
            State state = _current;
            if (state.length > 0f) _normalizedTime += Time.deltaTime / state.length;
            foreach (StateMachineBehaviour behaviour in state.behaviours)
            {
                if (behaviour == null) continue;
                behaviour.OnStateUpdate(this, GetCurrentAnimatorStateInfo(0), 0);
                if (_current != state) return;
            }
        }
    }

    /// <summary>A snapshot of an animator layer's current state.</summary>
    public struct AnimatorStateInfo
    {
        readonly int _nameHash;
        readonly int _fullPathHash;
        readonly float _length;
        readonly bool _loop;
        readonly float _normalizedTime;

        internal AnimatorStateInfo(int nameHash, int fullPathHash, float length, bool loop, float normalizedTime)
        {
            _nameHash = nameHash;
            _fullPathHash = fullPathHash;
            _length = length;
            _loop = loop;
            _normalizedTime = normalizedTime;
        }

        public int fullPathHash { get { return _fullPathHash; } }
        public float length { get { return _length; } }
        public bool loop { get { return _loop; } }

        /// <summary>Time in the state: the integer part counts the loops done, the fraction is the progress.</summary>
        public float normalizedTime { get { return _normalizedTime; } }

        /// <summary>Whether the state is called name (or has the full path name, "Base Layer.name").</summary>
        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == _nameHash || hash == _fullPathHash;
        }
    }
}
