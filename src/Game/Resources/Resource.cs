/*
 * Asset identifying a resource type. Other code compares these assets by reference.
 */
using UnityEngine;

namespace Belmera.Game.Resources
{
    [CreateAssetMenu(menuName = "Belmera/Resource/New resource")]
    public class Resource : ScriptableObject
    {
        [SerializeField] private bool _persistent;

        public bool Persistent => _persistent;
    }
}
