// Plain stand-in for the Unity engine, so that the game's scripts can run here.
using System;

namespace UnityEngine
{
    /// <summary>A sound: only its length is known here.</summary>
    public sealed class AudioClip : Object
    {
        AudioClip() { }

        public int samples { get; private set; }
        public int frequency { get; private set; }

        /// <summary>Seconds: samples / frequency.</summary>
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }

    /// <summary>The listener's switch: while paused, audio sources stand still (unless they ignore it).</summary>
    public class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
    }

    /// <summary>Plays a clip: isPlaying from Play until Stop or until a non-looping clip has run out.</summary>
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip _clip;
        [SerializeField] float _volume = 1f;
        [SerializeField] bool _loop;
        [SerializeField] bool _playOnAwake = true;
        [SerializeField] float _spatialBlend;
        [SerializeField] bool _ignoreListenerPause;

        // Play state: a clone (Instantiate) is not playing until it plays.
        [NonSerialized] bool _playing;
        [NonSerialized] float _time;

        public AudioClip clip { get { return _clip; } set { _clip = value; } }
        public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }
        public bool loop { get { return _loop; } set { _loop = value; } }
        public bool playOnAwake { get { return _playOnAwake; } set { _playOnAwake = value; } }
        public float spatialBlend { get { return _spatialBlend; } set { _spatialBlend = Mathf.Clamp01(value); } }
        public bool ignoreListenerPause { get { return _ignoreListenerPause; } set { _ignoreListenerPause = value; } }

        public bool isPlaying { get { return _playing; } }

        /// <summary>Seconds played of the clip.</summary>
        public float time { get { return _time; } }

        /// <summary>Starts the clip from its beginning (nothing without a clip or while inactive).</summary>
        public void Play()
        {
            _time = 0f;
            _playing = _clip != null && isActiveAndEnabled;
        }

        public void Stop()
        {
            _playing = false;
            _time = 0f;
        }

        // Engine messages.
        void OnEnable()
        {
            if (_playOnAwake && _clip != null)
            {
                _time = 0f;
                _playing = true;
            }
        }

        void OnDisable()
        {
            Stop();
        }

        void Update()
        {
            if (!_playing) return;
            if (_clip == null)
            {
                Stop();
                return;
            }
            if (AudioListener.pause && !_ignoreListenerPause) return;
            _time += Time.unscaledDeltaTime;
            float length = _clip.length;
            if (_time < length) return;
            if (_loop && length > 0f) _time %= length;
            else Stop();
        }
    }
}
