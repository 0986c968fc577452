using UnityEngine;

namespace Belmera.Utils
{
    /// <summary>
    /// Marks a radius that the scene view draws around the point held by another field.
    /// </summary>
    public class RadiusAttribute : PropertyAttribute
    {
        public RadiusAttribute(string centerPropertyName)
        {
            CenterPropertyName = centerPropertyName;
        }

        /// <summary>
        /// Name of the serialized field that holds the centre.
        /// </summary>
        public string CenterPropertyName { get; private set; }
    }
}
