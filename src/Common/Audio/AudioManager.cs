/*
 * Plays music and sound effects on AudioSources, scaling each by the player's profile volumes,
 * which are read once in Init. Music uses one looping source, switched by a coroutine that can
 * fade out and back in. Sounds go to an idle source from an AudioComponent's list or from the
 * manager's own pool, and a new source is created when none is free. Each sound source's base
 * volume is kept so that SetSoundVolume can rescale every tracked sound when the setting changes.
 */
using System.Collections;
using System.Collections.Generic;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Common.Audio
{
    public class AudioManager : ApplicationSingleton<AudioManager>
    {
        /// <summary>
        /// Base volume per sound source before the profile sound volume is applied; a sound at base
        /// 0.5 with the setting at 0.8 plays at 0.4.
        /// </summary>
        private Dictionary<AudioSource, float> _volumesBySounds;
        /// <summary>
        /// Pool of sources on the manager itself; sources made for an AudioComponent go into that
        /// component's list instead.
        /// </summary>
        private List<AudioSource> _audioSources;
        private AudioSource _musicAudioSource;

        /// <summary>
        /// Volume asked for by the current track; the music source plays at this times the profile
        /// music volume.
        /// </summary>
        private float _musicVolume;
        private float _profileMusicVolume;
        private float _profileSoundVolume;

        protected override void Init()
        {
            _profileMusicVolume = ProfileManager.Instance.GetActiveProfile<PlayerProfile>().MusicVolume;
            _profileSoundVolume = ProfileManager.Instance.GetActiveProfile<PlayerProfile>().SoundVolume;

            _volumesBySounds = new Dictionary<AudioSource, float>();

            _audioSources = new List<AudioSource>();
            _musicAudioSource = gameObject.AddComponent<AudioSource>();
            _musicAudioSource.ignoreListenerPause = true;
            _musicAudioSource.spatialBlend = 1f;
            _musicAudioSource.loop = true;
            _musicAudioSource.ignoreListenerPause = true;
        }

        public void SetSoundVolume(float volume)
        {
            _profileSoundVolume = volume;

            foreach (AudioSource audioSource in _volumesBySounds.Keys)
            {
                audioSource.volume = _volumesBySounds[audioSource] * _profileSoundVolume;
            }
        }

        public void SetMusicVolume(float volume)
        {
            _profileMusicVolume = volume;

            _musicAudioSource.volume = _profileMusicVolume * _musicVolume;
        }

        public void PlayMusic(AudioClip music, MusicSwitchType musicSwitchType, float volume = 1f)
        {
            // Asking for the track that is already set does nothing, so the same music is not
            // restarted.
            if (_musicAudioSource == null || _musicAudioSource.clip != music) StartCoroutine(SwitchMusic(music, musicSwitchType, volume));
        }

        private IEnumerator SwitchMusic(AudioClip music, MusicSwitchType musicSwitchType, float volume)
        {
            // Fades out by 0.02 every 0.02 seconds, which takes about one second from full volume.
            if (musicSwitchType == MusicSwitchType.Fade)
            {
                while (_musicAudioSource.volume > 0f)
                {
                    yield return new WaitForSeconds(0.02f);
                    _musicAudioSource.volume -= 0.02f;
                }
            }

            _musicVolume = volume;
            var newVolume = _profileMusicVolume * _musicVolume;

            _musicAudioSource.clip = music;
            _musicAudioSource.Play();

            if (musicSwitchType == MusicSwitchType.Fade)
            {
                _musicAudioSource.volume = 0f;

                while (_musicAudioSource.volume < newVolume)
                {
                    yield return new WaitForSeconds(0.02f);
                    _musicAudioSource.volume += 0.02f;
                }
            }

            // Sets the exact target because the fade-in steps can pass it: a target of 0.45 ends
            // the loop at about 0.46.
            _musicAudioSource.volume = newVolume;
        }

        public AudioSource PlaySound(AudioComponent audioComponent, AudioData audioData)
        {
            AudioSource source = GetAudioSource(audioComponent);

            // Uses the indexer rather than Add because a reused source may still have an entry.
            _volumesBySounds[source] = audioData.Volume;
            source.volume = _profileSoundVolume * audioData.Volume;
            source.clip = audioData.Sound;
            source.loop = audioData.Loop;
            source.Play();

            return source;
        }

        public void StopAllSounds()
        {
            // Stops only the manager's own pool; sources on AudioComponents keep playing.
            foreach (AudioSource audioSource in _audioSources)
            {
                audioSource.Stop();
            }
        }

        public void StopSound(AudioSource source)
        {
            if (source == null) return;

            source.Stop();
            source.clip = null;
            // SetSoundVolume skips an untracked source until it is played again.
            _volumesBySounds.Remove(source);
        }

        private AudioSource GetAudioSource(AudioComponent audioComponent = null)
        {
            var sources = _audioSources;
            if (audioComponent != null)
            {
                sources = audioComponent.AudioSources;
            }
            foreach (AudioSource audioSource in sources)
            {
                // Any source that is not playing is reused, including one whose clip ended on its
                // own.
                if (!audioSource.isPlaying) return audioSource;
            }

            AudioSource source = audioComponent == null ? gameObject.AddComponent<AudioSource>() : audioComponent.gameObject.AddComponent<AudioSource>();
            if (audioComponent == null)
            {
                // Manager-owned sources keep playing while the audio listener is paused.
                source.ignoreListenerPause = true;
            }

            source.playOnAwake = false;
            source.spatialBlend = 1f;
            sources.Add(source);
            source.Stop();
            // Starts at base 1 until PlaySound overwrites it with the clip's volume.
            _volumesBySounds.Add(source, 1f);

            return source;
        }
    }
}
