/*
 * State holding the ScriptableTween asset that TweenComponent asks for a sequence when the state
 * activates.
 */
using System;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Tween
{
    [Serializable]
    public class TweenComponentState : BaseComponentState<TweenComponentStateType>
    {
        [SerializeField] private ScriptableTween _scriptableTween;

        public ScriptableTween ScriptableTween {
            get { return _scriptableTween; }
        }
    }
}
