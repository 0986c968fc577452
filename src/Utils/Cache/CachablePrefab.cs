/*
 * Component that holds a prefab id and an instance id, serialized and marked ReadOnly; this class
 * never assigns them, and a GameObject may carry only one.
 */
using UnityEngine;

namespace Belmera.Utils.Cache
{
    [DisallowMultipleComponent]
    public class CachablePrefab : MonoBehaviour
    {
        [SerializeField]
        [ReadOnly]
        private int _prefabId;

        [SerializeField]
        [ReadOnly]
        private int _instanceId;

        public int PrefabId
        {
            get
            {
                return _prefabId;
            }
        }

        public int InstanceId
        {
            get
            {
                return _instanceId;
            }
        }
    }
}
