using UnityEngine;

namespace Belmera.Common
{
    /// <summary>
    /// Cheat menus and debug overlays are available in debug builds only.
    /// </summary>
    public static class Cheats
    {
        public static bool Enabled
        {
            get { return Debug.isDebugBuild; }
        }
    }
}
