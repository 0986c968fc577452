/*
 * Empty PropertyAttribute used as a field marker.
 */
using UnityEngine;

namespace Belmera.Common.Localization
{
    public class LocalizationImageName : PropertyAttribute { }
}
