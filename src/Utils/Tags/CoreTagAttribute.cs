using UnityEngine;

namespace Belmera.Utils.Tags
{
    /// <summary>
    /// Marks a tag collection that the inspector edits from the project's list of core tags.
    /// </summary>
    public class CoreTagAttribute : PropertyAttribute
    {
    }
}
