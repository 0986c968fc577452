/*
 * Plays and stops sounds for a level object as its component state changes. When a state's
 * activation completes, each of its AudioData entries is started through AudioManager and recorded
 * in _activeSounds, keyed by data, so a sound already playing is not started twice. Deactivation
 * stops only interruptable or looping sounds, then forgets all entries. PlaySound and StopSound
 * use the same map for sounds started outside the state flow.
 */
using System.Collections.Generic;
using Belmera.Common.Audio;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.AudioComponent
{
    /// <summary>
    /// Component responsible for sounds activation
    /// for Level Object.
    /// </summary>
    public class AudioComponent :
        BaseComponent<AudioComponentState, AudioComponentStateType>
    {
        /// <summary>
        /// List of available for level object audio sources.
        /// </summary>
        private List<AudioSource> _audioSources;

        /// <summary>
        /// List of sounds that are currently activated.
        /// </summary>
        private Dictionary<AudioData, AudioSource> _activeSounds;

        /// <summary>
        /// List of available for level object audio sources.
        /// </summary>
        public List<AudioSource> AudioSources
        {
            get { return _audioSources; }
        }

        /// <summary>
        /// Unity Awake method.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            _audioSources = new List<AudioSource>();
            _activeSounds = new Dictionary<AudioData, AudioSource>();
        }

        /// <summary>
        /// Unity OnDestroy method.
        /// </summary>
        private void OnDestroy()
        {
            // Stops every AudioSource on this object, not only those in _audioSources, and does
            // nothing when AudioManager.Instance is null.
            AudioSource[] audioSources = GetComponents<AudioSource>();

            foreach (AudioSource audioSource in audioSources)
            {
                AudioManager.Instance?.StopSound(audioSource);
            }

            _audioSources.Clear();
        }

        /// <summary>
        /// Left empty because sounds start in OnActivationComplete, at the end of the frame, rather
        /// than when the state is set.
        /// </summary>
        protected override void ActivateCurrentState()
        {
        }

        #region PROTECTED

        /// <summary>
        /// Method called when activation process is ended.
        /// </summary>
        protected override void OnActivationComplete()
        {
            // A state with no audio list, or no state at all, starts nothing.
            if (CurrentState == null ||
                CurrentState.AudioDataList == null)
            {
                return;
            }

            foreach (AudioData soundData in CurrentState.AudioDataList)
            {
                if (_activeSounds.ContainsKey(soundData))
                {
                    continue;
                }

                // If AudioManager.Instance is null, the entry is stored with a null source, so the
                // sound counts as active and is not retried for this state.
                _activeSounds.Add(
                    soundData,
                    AudioManager.Instance?.PlaySound(this, soundData));
            }
        }

        /// <summary>
        /// Deactivates current state.
        /// </summary>
        protected override void DeactivateCurrentState()
        {
            foreach (AudioData soundData in _activeSounds.Keys)
            {
                // Sounds that are neither interruptable nor looping are left to finish on their
                // own, yet their entries are still cleared below.
                if (!soundData.Interruptable &&
                    !soundData.Loop)
                {
                    continue;
                }

                AudioManager.Instance?.StopSound(_activeSounds[soundData]);
            }

            // Clearing everything lets the next state start the same AudioData again.
            _activeSounds.Clear();
        }

        public void PlaySound(AudioData audioData)
        {
            // Repeat requests are ignored while the data is tracked, so the same AudioData never
            // has two entries.
            if (_activeSounds.ContainsKey(audioData))
            {
                return;
            }

            _activeSounds.Add(
                audioData,
                AudioManager.Instance.PlaySound(this, audioData));
        }

        public void StopSound(AudioData audioData)
        {
            if (!_activeSounds.ContainsKey(audioData))
            {
                return;
            }

            // Stops and forgets the entry, so a later PlaySound with the same data starts it
            // again.
            AudioManager.Instance.StopSound(_activeSounds[audioData]);
            _activeSounds.Remove(audioData);
        }

        #endregion
    }
}
