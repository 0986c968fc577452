/*
 * Marker attribute for fields; it declares no members of its own.
 */
using UnityEngine;

namespace Belmera.Game.Sorting
{
    public class SortingLayerSelection : PropertyAttribute
    {
    }
}
