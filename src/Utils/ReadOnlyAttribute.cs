using UnityEngine;

namespace Belmera.Utils
{
    /// <summary>
    /// Marks a serialized field that the inspector shows but does not let anyone edit.
    /// </summary>
    public class ReadOnlyAttribute : PropertyAttribute
    {
    }
}
