/*
 * Asset made from the editor's create menu that holds one sound clip and its playback settings,
 * set in the inspector and exposed read-only.
 */
using UnityEngine;

namespace Belmera.Common.Audio
{
    [CreateAssetMenu(menuName = "Belmera/Audio/Audio Data", fileName = "AudioData")]
    public class AudioData : ScriptableObject
    {

        [SerializeField]
        private AudioClip _sound;

        /// <summary>
        /// Base volume that AudioManager multiplies by the player's sound volume when the clip
        /// plays, and again whenever that setting changes.
        /// </summary>
        [SerializeField]
        private float _volume;

        [SerializeField]
        private bool _loop;

        [SerializeField]
        private bool _interruptable;

        public AudioClip Sound
        {
            get
            {
                return _sound;
            }
        }

        public float Volume
        {
            get
            {
                return _volume;
            }
        }

        public bool Loop
        {
            get
            {
                return _loop;
            }
        }

        public bool Interruptable
        {
            get
            {
                return _interruptable;
            }
        }
    }
}
