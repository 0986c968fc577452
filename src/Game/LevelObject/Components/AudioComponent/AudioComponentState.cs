using System;
using System.Collections.Generic;
using Belmera.Common.Audio;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.AudioComponent
{
    /// <summary>
    /// Sounds config for level object.
    /// </summary>
    [Serializable]
    public class AudioComponentState : BaseComponentState<AudioComponentStateType>
    {
        /// <summary>
        /// Sounds that use on selected level object state.
        /// </summary>
        [SerializeField]
        private List<AudioData> _audioDataList;

        /// <summary>
        /// Gets list of sounds for component state.
        /// </summary>
        public List<AudioData> AudioDataList
        {
            // This can be null. OnActivationComplete checks for that.
            get { return _audioDataList; }
        }
    }
}
