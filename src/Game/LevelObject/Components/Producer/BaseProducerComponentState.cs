/*
 * Holds the cycle duration Time; each progress step divides elapsed seconds by it.
 */
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer
{
    public class BaseProducerComponentState : BaseComponentState<BaseProducerComponentStateType>
    {
        [SerializeField] private float _time;

        public float Time => _time;
    }
}
