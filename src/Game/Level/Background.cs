/*
 * Registers the object as a level mouse handler with fixed priority 0. On each enable, it gives
 * the object a 2D polygon collider set as a trigger, adding the collider if it is missing.
 */
using UnityEngine;

namespace Belmera.Game.Level
{
    public class Background : MonoBehaviour, IOnLevelMouseHandler
    {
        public int GetMouseHandlerPriority()
        {
            return 0;
        }

        private void OnEnable()
        {
            var collider = GetComponent<PolygonCollider2D>();

            if(collider == null)
            {
                collider = gameObject.AddComponent<PolygonCollider2D>();
            }

            collider.isTrigger = true;
        }
    }
}
