/*
 * On Start, asks the AudioManager to play this scene's clip with the set switch type and volume; a
 * clip that is already set keeps playing.
 */
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Common.Audio
{
    public class SceneMusic : MonoBehaviour
    {
        [SerializeField]
        private AudioClip _musicClip;

        [SerializeField]
        private float _musicVolume;

        [SerializeField]
        private MusicSwitchType _musicSwitchType;

        private void Start()
        {
            SceneSingleton<AudioManager>.Instance.PlayMusic(_musicClip, _musicSwitchType, _musicVolume);
        }
    }
}
